/*
 * Extends the generic Horario repository. RetornaDiasSemana returns a List of strings,
 * RetornaHorarios takes a DescricaoDiaSemana string, and RetornarHorario maps an Autenticacao to a
 * HorarioResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Collections.Generic;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IHorarioApplication : IGenericRepository<Horario>
    {
        String SalvarAtualizar(Horario horario);

        List<string> RetornaDiasSemana();

        IEnumerable<MDiaSemana> RetornaHorarios(String DescricaoDiaSemana);

        HorarioResponse RetornarHorario(Autenticacao autenticacao);
    }
}
