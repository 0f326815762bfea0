using SQLite;
using System;
using System.Collections.Generic;

namespace PortalProject.Data.Business
{
    /// <summary>
    /// A lesson of the teaching plan. IndicadorAcesso is "S" once the student has seen it and "N"
    /// before.
    /// </summary>
    public class Aula
    {
        [PrimaryKey]
        public int CodigoAula { get; set; }
        public string CodigoDisciplina { get; set; }
        public string TituloDaAula { get; set; }
        public DateTime DataAula { get; set; }
        public string IndicadorAcesso { get; set; }
        public string Conteudo { get; set; }
        public string Metodologia { get; set; }
        public string Objetivo { get; set; }

        [Ignore]
        public List<Material> Materiais { get; set; }
    }
}
