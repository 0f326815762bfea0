/*
 * Shows the details of one activity in labels, filling them from one of two activity objects
 * depending on whether the course period runs online. Each constructor stores only one of those
 * objects, leaves the other null and writes the discipline name at once. The remaining labels are
 * filled each time the page appears. The display path must match the object given: the online path
 * reads only the DisciplinaAtividade, and the offline path reads only the MAtividade.
 */
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PortalProject.Paginas.AtividadePaginas
{
    public partial class AtividadeDetalhePage : ContentPage
	{
        /// <summary>
        /// Set only by the first constructor and read only by ListarOnline.
        /// </summary>
        private DisciplinaAtividade atividade;
        /// <summary>
        /// Set only by the second constructor and read only by ListarOffline.
        /// </summary>
        private MAtividade mAtividade;
        private CursoPeriodo cursoPeriodo;
		
		public AtividadeDetalhePage (DisciplinaAtividade atividade, CursoPeriodo cursoPeriodo)
		{
			InitializeComponent ();
            this.atividade = atividade;
            this.cursoPeriodo = cursoPeriodo;
            lbDisciplina.Text = "DISCIPLINA: " + atividade.NomeDisciplina;
		}

        public AtividadeDetalhePage(MAtividade mAtividade, CursoPeriodo cursoPeriodo)
        {
            InitializeComponent();
            this.mAtividade = mAtividade;
            this.cursoPeriodo = cursoPeriodo;
            lbDisciplina.Text = "DISCIPLINA: " + mAtividade.NomeDisciplina;
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page refills all labels from the stored
        /// object.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            CarregarLista();
        }

        private void CarregarLista()
        {
            // The comparison is exact and case-sensitive: only "On" selects the online path, and
            // any other value, "on" included, goes offline.
            if (cursoPeriodo.ControleOnline.Equals("On"))
            {
                ListarOnline();
            }
            else
            {
                ListarOffline();
            }
        }

        private void ListarOffline()
        {
            lbNomeAtividade.Text = mAtividade.NomeAtividade.ToUpper();
            // Date and time come from two separate fields. The date is written day/month/year
            // without leading zeros, the time as 24-hour hours:minutes:seconds, and the two are
            // joined by a space.
            lbDataHoraFim.Text = string.Format("{0:d/M/yyyy}", mAtividade.DataFim) + " " + string.Format("{0:HH:mm:ss}", mAtividade.HoraFim);
            lbDescricao.Text = mAtividade.DescricaoAtividade;
            lbSituacaoAtividade.Text = mAtividade.SituacaoAtividade;
            lbInfoComplementar.Text = mAtividade.InformacoesComplementares;
            lbQuantHoras.Text = mAtividade.QuantidadeHorasAtividade;
            lbAPS.Text = mAtividade.IndicadorAPS;
            lbPI.Text = mAtividade.IndicadorAtividadePI;
            lbSL.Text = mAtividade.IndicadorAtividadeSabado;
            lbObrigatorioAArquivo.Text = mAtividade.ObrigatorioAnexar;

            // Only the exact string "Red" gives red text; every other color value, an empty one
            // included, shows green.
            if (mAtividade.CorSituacaoAtividade.Equals("Red"))
            {
                lbSituacaoAtividade.TextColor = Color.Red;
            }
            else
            {
                lbSituacaoAtividade.TextColor = Color.Green;
            }
            lbParticipacao.Text = mAtividade.IndicadorParticipacao;
            if (mAtividade.CorIndicadorParticipacao.Equals("Red"))
            {
                lbParticipacao.TextColor = Color.Red;
            }
            else
            {
                lbParticipacao.TextColor = Color.Green;
            }
        }

        private void ListarOnline()
        {
            // Mirrors ListarOffline field for field, reading the DisciplinaAtividade instead.
            lbNomeAtividade.Text = atividade.NomeAtividade.ToUpper();
            lbDataHoraFim.Text = string.Format("{0:d/M/yyyy}", atividade.DataFim) + " " + string.Format("{0:HH:mm:ss}", atividade.HoraFim);
            lbDescricao.Text = atividade.DescricaoAtividade;
            lbSituacaoAtividade.Text = atividade.SituacaoAtividade;
            lbInfoComplementar.Text = atividade.InformacoesComplementares;
            lbQuantHoras.Text = atividade.QuantidadeHorasAtividade;
            lbAPS.Text = atividade.IndicadorAPS;
            lbPI.Text = atividade.IndicadorAtividadePI;
            lbSL.Text = atividade.IndicadorAtividadeSabado;
            lbObrigatorioAArquivo.Text = atividade.ObrigatorioAnexar;

            if (atividade.CorSituacaoAtividade.Equals("Red"))
            {
                lbSituacaoAtividade.TextColor = Color.Red;
            }
            else
            {
                lbSituacaoAtividade.TextColor = Color.Green;
            }
            lbParticipacao.Text = atividade.IndicadorParticipacao;
            if (atividade.CorIndicadorParticipacao.Equals("Red"))
            {
                lbParticipacao.TextColor = Color.Red;
            }
            else
            {
                lbParticipacao.TextColor = Color.Green;
            }
        }

    }
}
