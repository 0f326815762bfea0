// Part of the stand-in that replaces the app's three REST services (stubs/PortalServer): writes the
// teaching plan and the payment slip as a minimal one-page PDF of text lines (Helvetica, WinAnsi).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace PortalServer
{
    public static class ArquivoPdf
    {
        private const int Largura = 90;

        public static byte[] Escrever(string titulo, IEnumerable<string> linhas)
        {
            var texto = new StringBuilder("BT /F1 16 Tf 50 790 Td 18 TL (" + Escapar(titulo) + ") Tj /F1 11 Tf 15 TL T*");
            foreach (var linha in linhas.SelectMany(Quebrar))
                texto.Append(" T* (").Append(Escapar(linha)).Append(") Tj");
            texto.Append(" ET");
            var latin1 = Encoding.GetEncoding(28591);
            var objetos = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + latin1.GetByteCount(texto.ToString()) + " >>\nstream\n" + texto + "\nendstream"
            };
            using (var pdf = new MemoryStream())
            {
                var posicoes = new List<long>();
                Gravar(pdf, latin1, "%PDF-1.4\n");
                for (int i = 0; i < objetos.Length; i++)
                {
                    posicoes.Add(pdf.Position);
                    Gravar(pdf, latin1, (i + 1) + " 0 obj\n" + objetos[i] + "\nendobj\n");
                }
                var xref = pdf.Position;
                Gravar(pdf, latin1, "xref\n0 " + (objetos.Length + 1) + "\n0000000000 65535 f \n");
                foreach (var posicao in posicoes)
                    Gravar(pdf, latin1, posicao.ToString("D10") + " 00000 n \n");
                Gravar(pdf, latin1, "trailer\n<< /Size " + (objetos.Length + 1) + " /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
                return pdf.ToArray();
            }
        }

        private static void Gravar(Stream destino, Encoding codificacao, string texto)
        {
            var bytes = codificacao.GetBytes(texto);
            destino.Write(bytes, 0, bytes.Length);
        }

        private static string Escapar(string texto)
        {
            return (texto ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        }

        /// <summary>
        /// Splits a line longer than the page at its last space before the width.
        /// </summary>
        private static IEnumerable<string> Quebrar(string linha)
        {
            linha = linha ?? "";
            while (linha.Length > Largura)
            {
                var corte = linha.LastIndexOf(' ', Largura);
                if (corte <= 4) corte = Largura;
                yield return linha.Substring(0, corte);
                linha = "    " + linha.Substring(corte).TrimStart();
            }
            yield return linha;
        }
    }
}
