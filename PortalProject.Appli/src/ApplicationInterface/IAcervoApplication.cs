using PortalProject.Data.Business;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    /// <summary>
    /// Store of the library titles the student saved.
    /// </summary>
    public interface IAcervoApplication : IGenericRepository<Acervo>
    {
    }
}
