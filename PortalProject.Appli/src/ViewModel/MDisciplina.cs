/*
 * Describes one discipline for display: code, name, status, teacher, and a string indicator about
 * the teacher name.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class MDisciplina
    {
        public String CodigoDisciplina { get; set; }
        public String NomeDisciplina { get; set; }
        public String SituacaoDisciplina { get; set; }
        public String Professor { get; set; }
        public String IndicadorNomeProfessor { get; set; }
    }
}
