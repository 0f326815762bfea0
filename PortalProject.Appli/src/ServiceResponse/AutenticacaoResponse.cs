/*
 * Authentication reply with no constructor. Fields absent from the JSON keep their defaults: null
 * strings, zero ints, false autenticacaoEfetuada and DateTime.MinValue.
 */
using System;

namespace PortalProject.Appli.ServiceResponse
{
    public class AutenticacaoResponse
    {
        public int idUsuario { get; set; }

        public string nomeUsuario { get; set; }

        public string codigoAcessoMobile { get; set; }

        public int numeroUltimoSincronismo { get; set; }

        public DateTime dataHoraUltimoSincronismo { get; set; }

        public string mensagem { get; set; }

        public bool autenticacaoEfetuada { get; set; }
    }
}
