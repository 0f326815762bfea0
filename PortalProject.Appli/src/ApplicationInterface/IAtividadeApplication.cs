/*
 * Combines the generic Atividade repository with a string-returning SalvarAtualizar, a lookup by
 * id and listings of MAtividade view models. RetornarAtividades maps a DisciplinaRequest to an
 * AtividadeResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;
using System.Collections.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IAtividadeApplication : IGenericRepository<Atividade>
    {
        string SalvarAtualizar(Atividade atividade);
        IEnumerable<MAtividade> RetornaAtividades();
        Atividade GetById(int CodigoAtividade);
        IEnumerable<MAtividade> RetornaAtividadesEmAndamento();

        AtividadeResponse RetornarAtividades(DisciplinaRequest disciplinaRequest);
    }
}
