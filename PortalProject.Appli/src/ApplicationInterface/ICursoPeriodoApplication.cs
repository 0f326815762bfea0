/*
 * Extends the generic CursoPeriodo repository with a parameterless method that returns a single
 * CursoPeriodo.
 */
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface ICursoPeriodoApplication : IGenericRepository<CursoPeriodo>
    {
        CursoPeriodo RetornaCursoPeriodo();
    }
}
