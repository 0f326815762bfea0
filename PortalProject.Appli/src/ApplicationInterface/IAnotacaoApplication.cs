/*
 * Extends the generic Anotacao repository with a query for the Anotacao records tied to an integer
 * CodigoMaterial.
 */
using PortalProject.Data.Business;
using System.Collections.Generic;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IAnotacaoApplication : IGenericRepository<Anotacao>
    {
        System.Collections.Generic.IEnumerable<Anotacao> RetornaAnotacaoByMaterial(int CodigoMaterial);
    }
}
