/*
 * Data for closing a request: request id, closing time, user, evaluation result type as a byte,
 * and comment.
 */
using System;
namespace PortalProject.Appli.ViewModel
{
    public class SMFechamento
    {
        public int IdSolicitacao { get; set; }
        public DateTime DataFechamento { get; set; }
        public Int32 IdUsuario { get; set; }
        public Byte IdTipoResultadoAvaliacao { get; set; }
        public string Comentario { get; set; }
    }
}
