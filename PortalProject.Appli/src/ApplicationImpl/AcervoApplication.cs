/*
 * Exposes the Acervo repository operations inherited from GenericRepository through
 * IAcervoApplication, adding no members of its own.
 */
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationImpl
{
    public class AcervoApplication : GenericRepository<Acervo>, IAcervoApplication
    {
    }
}
