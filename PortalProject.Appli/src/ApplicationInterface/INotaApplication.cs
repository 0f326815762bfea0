/*
 * Extends the generic Nota repository with SalvarAtualizar, a per-discipline Nota query and an
 * MNota listing. RetornarNotas takes a DisciplinaRequest and DetalharNota takes a NotaRequest, and
 * each returns its own response type.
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
    public interface INotaApplication : IGenericRepository<Nota>
    {
        String SalvarAtualizar(Nota nota);

        IEnumerable<Nota> GetByDisciplina(String CodigoDisciplina);

        IEnumerable<MNota> RetornaNotas();

        NotaTotalResponse RetornarNotas(DisciplinaRequest disciplinaRequest);

        NotaResponse DetalharNota(NotaRequest notaRequest);
    }
}
