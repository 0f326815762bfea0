/*
 * Extends the generic PeriodoLetivo repository with SalvarAtualizar and a query that returns
 * PeriodoLetivo records for a codigoCurso string.
 */
using PortalProject.Data.Business;
using System;
using System.Collections.Generic;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IPeriodoLetivoApplication : IGenericRepository<PeriodoLetivo>
    {
        String SalvarAtualizar(PeriodoLetivo periodoLetivo);
        IEnumerable<PeriodoLetivo> RetornaPeriodo(string codigoCurso);
    }
}
