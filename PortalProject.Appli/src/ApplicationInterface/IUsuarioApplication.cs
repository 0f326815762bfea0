/*
 * Extends the generic Usuario repository with SalvarAtualizar and AutenticarUsuario, which takes
 * the usuario, senha, salt and codigoMobile as byte arrays; UsuarioApplication implements it.
 */
using IntegracaoServicoRESTPortable;
using PortalProject.Appli.ServiceResponse;
using System;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IUsuarioApplication : IGenericRepository<Usuario>
    {
        String SalvarAtualizar(Usuario usuario);

        UsuarioResponse AutenticarUsuario(byte[] usuario, byte[] senha, byte[] salt, byte[] codigoMobile);
    }
}
