/*
 * Request body carrying MArquivo files and a user id; IdSetor is nullable, so it can be sent
 * empty.
 */
using PortalProject.Appli.ViewModel;
using System;
using System.Collections.Generic;

namespace PortalProject.Appli.ServiceRequest
{
    public class AnexoRequest
    {
        public List<MArquivo> Arquivos { get; set; }

        public Int16? IdSetor { get; set; }

        public int IdUsuario { get; set; }
    }
}
