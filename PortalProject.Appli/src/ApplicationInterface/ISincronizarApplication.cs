/*
 * Declares course operations keyed by an Autenticacao. There are two string-returning
 * SincronizarDados methods, the singular one also taking a Boolean atualizacao. BuscarCurso and
 * BuscarCursos return a CursoResponse and a CursosResponse.
 */
using IntegracaoServicoRESTPortable;
using Newtonsoft.Json;
using PortalProject.Appli.ApplicationImpl;
using PortalProject.Appli.Helpers;
using PortalProject.Appli.Service;
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.Utils;
using PortalProject.Data.Business;
using RequisicaoPattern;
using System;


namespace PortalProject.Appli.ApplicationInterface
{
    public interface ISincronizarApplication
    {
        String SincronizarDadosCurso(Autenticacao autenticacao, Boolean atualizacao);

        String SincronizarDadosCursos(Autenticacao autenticacao);

        CursoResponse BuscarCurso(Autenticacao autenticacao);

        CursosResponse BuscarCursos(Autenticacao autenticacao);
    }
}
