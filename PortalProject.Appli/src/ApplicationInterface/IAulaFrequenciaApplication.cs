/*
 * Extends the generic AulaFrequencia repository with SalvarAtualizar, an MFrequencia listing and a
 * per-discipline query. RetornarFrequencias takes a DisciplinaRequest, while RetornarFrequencia
 * takes a NotaRequest and returns a FaltaResponse.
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
    public interface IAulaFrequenciaApplication : IGenericRepository<AulaFrequencia>
    {
        string SalvarAtualizar(AulaFrequencia aulaFrequencia);
        IEnumerable<MFrequencia> RetornaFrequencia();
        IEnumerable<AulaFrequencia> GetFaltasByDisciplina(String CodigoDisciplina);

        FrequenciaResponse RetornarFrequencias(DisciplinaRequest disciplinaRequest);

        FaltaResponse RetornarFrequencia(NotaRequest notaRequest);
    }
}
