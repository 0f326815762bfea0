/*
 * Extends the generic Material repository with SalvarAtualizar, a full Material listing and a
 * listing filtered by an integer codigoAula.
 */
using PortalProject.Data.Business;
using System;
using System.Collections.Generic;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IMaterialApplication : IGenericRepository<Material>
    {
        String SalvarAtualizar(Material material);
        IEnumerable<Material> RetornaMaterial();
        IEnumerable<Material> RetornaMaterialByAula(int codigoAula);
    }
}
