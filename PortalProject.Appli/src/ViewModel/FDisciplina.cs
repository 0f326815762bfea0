/*
 * Holds one class-section and its discipline, with codes and names all kept as strings and no
 * behaviour.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class FDisciplina
    {
        public String IdTurmaDisc { get; set; }
        public String NomeDisciplina { get; set; }
        public String CodigoDisciplina { get; set; }
        public String CodigoTurma { get; set; }
        public String NomeCurso { get; set; }


    }
}
