/*
 * Builds a grouped list of lessons for one discipline code. The public constructor asks the lesson
 * application for seen and then unseen lessons, makes one titled group for each non-empty result,
 * sorts each group by lesson date, and exposes the groups through All. The outer object only
 * carries All; its own list stays empty and its Title null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PortalProject.Appli.Factory;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Data.Business;

namespace PortalProject.Appli.ViewModel
{
    public class MAula : List<Aula>
    {
        public string Title { get; set; }
        public List<MAula> All { get; private set; }

        /// <summary>
        /// Private, so titled groups are made only inside the public constructor.
        /// </summary>
        private MAula(string title)
        {
            Title = title;
        }

        public MAula(String CodigoDisciplina, Boolean sinc)
        {
            // The two lists are fetched one after the other in this order, which is why the seen
            // group, when present, comes first in All.
            var app = FactoryApplication.GetInstance().getAulaApplication();
            var AulaVistaResponse = app.RetornaAulasVistas(CodigoDisciplina);

            var grouping = new List<MAula>();

            //adiciona aulas vistas
            if (!AulaVistaResponse.Count().Equals(0))
            {
                // This group is added only when seen lessons exist, so All holds zero, one or two
                // groups; with no seen lessons and some unseen ones, All holds just the unseen
                // group.
                grouping.Add(new MAula("AULAS VISTAS"));
                // Each lesson goes into the last group added, which is the one just created, in
                // ascending DataAula order.
                foreach (var aula in AulaVistaResponse.OrderBy(x => x.DataAula))
                {
                    grouping.Last().Add(aula);
                }
            }

            //adiciona aulas nao vistas
            var AulaNaoVistaResponse = app.RetornaAulasNãoVistas(CodigoDisciplina);
            if (!AulaNaoVistaResponse.Count().Equals(0))
            {
                grouping.Add(new MAula("AULAS NÃO VISTAS"));
                foreach (var aula in AulaNaoVistaResponse.OrderBy(x => x.DataAula))
                {
                    grouping.Last().Add(aula);
                }
            }
            
            //retorna para a view
            All = grouping;
        }
    }
}
