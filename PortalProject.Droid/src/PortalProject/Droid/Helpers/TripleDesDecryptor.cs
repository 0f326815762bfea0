using System;

namespace PortalProject.Droid.Helpers
{
    /// <summary>
    /// WS_Biblioteca names the library service's XML through strings this class would decode. They
    /// are not decoded here: no key ships with this build, so every call says so.
    /// </summary>
    public static class TripleDesDecryptor
    {
        public static string Decrypt(string texto)
        {
            throw new NotSupportedException("As cadeias protegidas do serviço da biblioteca não são decodificadas nesta versão.");
        }
    }
}
