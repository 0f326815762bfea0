using System.Security.Cryptography;
using System.Text;

namespace PortalProject.Data.Helper
{
    /// <summary>
    /// Encrypts the sign-in credentials for the security service: AES with a key and IV derived
    /// from the shared key and a random salt, which travels with the encrypted bytes.
    /// </summary>
    public class Criptografia
    {
        public const string ChaveCompartilhada = "PortalProject.ServicoSegurancaExterno";
        public const int Iteracoes = 1000;

        public byte[] salt;

        public Criptografia()
        {
            salt = new byte[16];
            using (var gerador = RandomNumberGenerator.Create())
            {
                gerador.GetBytes(salt);
            }
        }

        public byte[] Criptografar(string texto)
        {
            using (var derivacao = new Rfc2898DeriveBytes(ChaveCompartilhada, salt, Iteracoes))
            using (var aes = Aes.Create())
            {
                aes.Key = derivacao.GetBytes(32);
                aes.IV = derivacao.GetBytes(16);
                using (var cifrador = aes.CreateEncryptor())
                {
                    var bytes = Encoding.UTF8.GetBytes(texto);
                    return cifrador.TransformFinalBlock(bytes, 0, bytes.Length);
                }
            }
        }
    }
}
