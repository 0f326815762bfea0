/*
 * Groups a student's lessons from one request into seen and unseen sections. The public
 * constructor calls the lesson application once, splits the returned lessons by IndicadorAcesso,
 * orders each part by date, and exposes the groups through All and the service text through
 * Message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;

namespace PortalProject.Appli.ViewModel
{
    public class OnAula: List<AulaS>
    {
        public string Title { get; set; }
        public List<OnAula> All { get; private set; }
        public string Message { get; private set; }


        private OnAula(string title)
        {
            Title = title;
        }

        public OnAula(AulaRequest aulaRequest)
        {
            var app = FactoryApplication.GetInstance().getAulaApplication();
            var aulasReponse = app.RetornaPlanoDeAula(aulaRequest);

            var grouping = new List<OnAula>();

            // Groups are built only when the response message is exactly empty; any other text
            // leaves All empty and is passed on in Message. Mensagem must not be null, because
            // Equals is called on it.
            if (aulasReponse.Mensagem.Equals(""))
            {
                if (!aulasReponse.Aulas.Count().Equals(0)) {

                    // Both groups are added whenever any lesson exists, even if one of them ends
                    // up empty, and a lesson whose IndicadorAcesso is neither "S" nor "N" goes
                    // into neither. For example, lessons marked S, N, S give a seen group of two
                    // and an unseen group of one.
                    var lstAulaVistas = aulasReponse.Aulas.Where(x => x.IndicadorAcesso == "S").OrderBy(x => x.DataAula).ToList();
                    grouping.Add(new OnAula("AULAS VISTAS"));
                    foreach (var aula in lstAulaVistas)
                    {
                        grouping.Last().Add(aula);
                    }


                    var lstAulaNaoVista = aulasReponse.Aulas.Where(x => x.IndicadorAcesso == "N").OrderBy(x => x.DataAula).ToList();
                    grouping.Add(new OnAula("AULAS NÃO VISTAS"));
                    foreach (var aula in lstAulaNaoVista)
                    {
                        grouping.Last().Add(aula);
                    }
                }

            }
            // All and Message are set on every path, so a caller can check Message before reading
            // All.
            All = grouping;
            Message = aulasReponse.Mensagem;
        }
    }
}
