/*
 * Grade totals for one discipline as decimals, obtained versus distributed, with a colour string
 * for the student's value.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MNota
    {

        public decimal TotalObtido { get; set; }
        public decimal TotalDistribuido { get; set; }
        public String CorValorAluno { get; set; }
        public String NomeDisciplina { get; set; }
        public String CodigoDisciplina { get; set; }

    }
}
