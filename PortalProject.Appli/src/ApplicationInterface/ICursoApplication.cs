/*
 * Extends the generic Curso repository with one SalvarAtualizar that returns a string result.
 */
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.Business;
using System;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface ICursoApplication : IGenericRepository<Curso>
    {
        String SalvarAtualizar(Curso curso);
    }
}
