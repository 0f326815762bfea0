/*
 * Holds one posted topic: subject, message, dates kept as strings, author and section identifiers,
 * a comment count, and display values such as colour and image.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class FTopico
    {
        public int IdTopico { get; set; }
        public String Assunto { get; set; }
        public String Mensagem { get; set; }
        public int Parente { get; set; }
        public String DataPostagem { get; set; }
        public String DataModificacao { get; set; }
        public int IdUsuario { get; set; }
        /// <summary>
        /// This section key is a string, while IdTopico and IdUsuario are ints; FDisciplina uses
        /// the same string type for its IdTurmaDisc.
        /// </summary>
        public String IdTurmaDisc { get; set; }
        public String IndicadorResposta { get; set; }
        public String IndicadorEdicao { get; set; }
        public String CorTopico { get; set; }
        public int Comentarios { get; set; }
        public String Image { get; set; }
        public String NomeUsuario { get; set; }
    }
}
