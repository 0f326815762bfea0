/*
 * Implements IBiblioteca, registered as a Xamarin.Forms dependency, on top of the WSDL_PERGAMUM
 * SOAP client. Both queries take the string the service returns, strip two fixed fragments, and
 * wrap the rest in a decrypted opening and closing text. They parse the result as XML and copy
 * each record node's child elements into MAcervo fields, with element names decrypted at run time.
 * Exceptions are not thrown to callers. The error text goes into the static Msg, and the caller
 * gets whatever was built before the failure. RemoverAcento is a separate string helper that uses
 * no service state.
 */
using PortalProject.Appli.ViewModel;
using PortalProject.Droid.bibliotecaWS;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using PortalProject.Biblioteca;
using PortalProject.Droid.Helpers;
using PortalProject.Droid.WS;

[assembly: Xamarin.Forms.Dependency(typeof(WS_Biblioteca))]

namespace PortalProject.Droid.WS
{
    public class WS_Biblioteca : IBiblioteca
    {
        /// <summary>
        /// One SOAP client per instance, used by both queries.
        /// </summary>
        private WSDL_PERGAMUM pergamum;
        public WS_Biblioteca()
        {
            pergamum = new WSDL_PERGAMUM();
        }

        private static string _msg = string.Empty;

        /// <summary>
        /// Static and shared by every instance. It is only written when a query fails, so it keeps
        /// the last error text until another failure overwrites it.
        /// </summary>
        public static string Msg { get { return _msg; } set { _msg = value; } }

        /// <summary>
        /// Consulta Personalizada. Além do Termo, pesquisa pelo Tipo, Coluna
        /// e ainda coloca uma Ordenação
        /// </summary>
        public List<MAcervo> Consulta(string coluna, string termo, string ordena, string tipo)
        {
            // Returned empty when nothing matches. On failure it holds only the records added
            // before the exception.
            List<MAcervo> lst_livros = new List<MAcervo>();
            try
            {
                string retorno = pergamum.pesquisaColunaOrdenada(coluna, termo, ordena, tipo);
                XmlDocument xml = new XmlDocument();
                // With no resolver, LoadXml does not fetch external resources such as DTDs
                // referenced by the text.
                xml.XmlResolver = null;
                string abertura = TripleDesDecryptor.Decrypt("47yLryExPOmsOQ7vTJCZoHOirIHYVhbEZXHTZcy6tftMShpaJMkm1BvbyHz+8q4E");
                // Removes two fixed fragments from the response. The text actually parsed is then
                // abertura + conteudo + fechamento.
                string conteudo = retorno.Replace(TripleDesDecryptor.Decrypt("47yLryExPOmsOQ7vTJCZoHOirIHYVhbEZXHTZcy6tftw8Pd6/V2VSw=="), string.Empty).Replace(TripleDesDecryptor.Decrypt("gguWBzgUo0k="), string.Empty);
                string fechamento = TripleDesDecryptor.Decrypt("imYkPsLmHU0=");
                // Every '&' is removed before parsing. For example, "a & b" becomes "a  b" and
                // "&amp;" becomes "amp;". ConsultaCodigo escapes '&' instead.
                string texto = (abertura + conteudo + fechamento).Replace("&", string.Empty);
                
                // Malformed text throws XmlException here, which the catch below turns into a Msg
                // entry and an empty list.
                xml.LoadXml(texto);
                // Selects a single container node and then its record children. If the container
                // is missing, SelectSingleNode returns null and the chained call throws, which
                // ends in the catch.
                var nos = xml.SelectSingleNode(TripleDesDecryptor.Decrypt("Sy4LWDLbP4M=")).SelectNodes(TripleDesDecryptor.Decrypt("EiOa5cqPK8s="));
                if (nos.Count > 0)
                {
                    foreach (XmlNode el in nos)
                    {
                        // el[name] returns null when a child element is missing, so .InnerText
                        // throws and stops the loop. Records already added stay in the list.
                        var livro = new MAcervo
                        {
                            Arquivo_indexar = el[TripleDesDecryptor.Decrypt("AhpHIYA7Z3Z1OCAmiGj8Pg==")].InnerText,
                            Autor = el[TripleDesDecryptor.Decrypt("IqWcm40HgaQ=")].InnerText,
                            Classificacao = el[TripleDesDecryptor.Decrypt("gxAWQdFwRG7Qq/VBaTMyPw==")].InnerText,
                            Cod_acervo = el[TripleDesDecryptor.Decrypt("KRe1omRqDnt3Epcq0J5BwQ==")].InnerText,
                            Cod_empresa = el[TripleDesDecryptor.Decrypt("TAO41cGGoXof4RthYYrSlw==")].InnerText,
                            Cod_nivel_permissao = el[TripleDesDecryptor.Decrypt("HNFKaXnxzJgavE1q31D2sF/cI/UDHpqK")].InnerText,
                            Cod_sit_acervo = el[TripleDesDecryptor.Decrypt("rKeRDPc+NoUGVdP2PmWdkg==")].InnerText,
                            Cod_tipo_obra = el[TripleDesDecryptor.Decrypt("TUpHQfo3R9ddxCLnIgcAvQ==")].InnerText,
                            Descricao = el[TripleDesDecryptor.Decrypt("JAIQAuyfANZ07VVCXpLCEA==")].InnerText,
                            Desc_tipo_obra = el[TripleDesDecryptor.Decrypt("iVecffVsYCpi9oU+nN1r6w==")].InnerText,
                            Gera_773 = el[TripleDesDecryptor.Decrypt("XhN050hz/WqmZxFCQQWlmw==")].InnerText,
                            Gera_exemplar = el[TripleDesDecryptor.Decrypt("IMje+U9Mzaq2B6YeGdZXYg==")].InnerText,
                            Icone = el[TripleDesDecryptor.Decrypt("AZJVT+X7wfY=")].InnerText,
                            Isbn_issn = el[TripleDesDecryptor.Decrypt("rDKN8oFRyICn3hk3N09fHw==")].InnerText,
                            Link_capa = el[TripleDesDecryptor.Decrypt("omnn4coEtGeLbvgOhaz9UA==")].InnerText,
                            Obra = el[TripleDesDecryptor.Decrypt("XSe7aHVrq0w=")].InnerText,
                            Permite_arquivo_exemplar = el[TripleDesDecryptor.Decrypt("qYTeh5BIR08CGkchgDtndulQ/ODtjdSkpmcRQkEFpZs=")].InnerText,
                            Permite_arquivo_vinculo = el[TripleDesDecryptor.Decrypt("qYTeh5BIR08CGkchgDtndlO//6Erj+Nx")].InnerText,
                            Possui_doc_online = el[TripleDesDecryptor.Decrypt("M8cANTNGx5oOdAB9A7PXiN6iaudgkZRm")].InnerText,
                            Possui_out_titulos = el[TripleDesDecryptor.Decrypt("elSV0h7Aa0dWEfJ+6Aan+cZqAmFfNXqX")].InnerText,
                            Qtde_comentarios = el[TripleDesDecryptor.Decrypt("bg8yImfx1lQolRQrLWWsEqZnEUJBBaWb")].InnerText,
                            Referencia = el[TripleDesDecryptor.Decrypt("iPnr1YM6X78LYbpXurnZUQ==")].InnerText,
                            Referencia_sem_tag = el[TripleDesDecryptor.Decrypt("iPnr1YM6X796p0oOVevB76rB8Zqu9zpy")].InnerText,
                            Resumo = el[TripleDesDecryptor.Decrypt("WEgTpQsYR5s=")].InnerText,
                            Tem_773_relacionado = el[TripleDesDecryptor.Decrypt("Bt2rKXLPmrVptmIczw6AzebtLlTfGqQJ")].InnerText,
                            Total_titulos = el[TripleDesDecryptor.Decrypt("wlQ/oa0GN99mIEO3If/p8g==")].InnerText,
                            Tot_exemplares = el[TripleDesDecryptor.Decrypt("dDKvLYoYTqKBN3A8Y5QB8w==")].InnerText
                           
                        };
                        lst_livros.Add(livro);
                    }
                }
            }
            catch (Exception ex)
            {
                // The decrypted format string gets the exception message as its argument.
                Msg = String.Format(TripleDesDecryptor.Decrypt("kWsFFh/I21+09z1RsMIH7A=="), ex.Message);
            }
            return lst_livros;
        }

        /// <summary>
        /// Consulta pelo código do livro.
        /// </summary>
        public MAcervo ConsultaCodigo(string codigo)
        {
            // Returned unchanged when no node matches.
            MAcervo acervo = new MAcervo();

            try
            {
                string retorno = pergamum.pesquisaCodigoAcervo(codigo);
                XmlDocument xml = new XmlDocument();
                xml.XmlResolver = null;
                // Removes the same two fragments as Consulta, and wraps the rest in the same
                // opening and closing text below.
                string conteudo = retorno.Replace(TripleDesDecryptor.Decrypt("47yLryExPOmsOQ7vTJCZoHOirIHYVhbEZXHTZcy6tftw8Pd6/V2VSw=="), string.Empty).Replace(TripleDesDecryptor.Decrypt("gguWBzgUo0k="), string.Empty);
                // Here '&' is escaped rather than removed. For example, "a & b" becomes "a &amp;
                // b". An already escaped "&amp;" becomes "&amp;amp;" and reads back as the literal
                // text "&amp;".
                string texto = (TripleDesDecryptor.Decrypt("47yLryExPOmsOQ7vTJCZoHOirIHYVhbEZXHTZcy6tftMShpaJMkm1BvbyHz+8q4E") + conteudo + TripleDesDecryptor.Decrypt("imYkPsLmHU0=")).Replace("&", "&amp;");
                xml.LoadXml(texto);
                // This is the same path Consulta uses for its container node. Here the matched
                // nodes themselves are read as the record.
                var nos = xml.SelectNodes(TripleDesDecryptor.Decrypt("Sy4LWDLbP4M="));
                if (nos.Count > 0)
                {
                    // If several nodes match, each one overwrites acervo, so only the last is returned.
                    foreach (XmlNode el in nos)
                    {
                        // Uses the same mapping as Consulta. A missing child element throws
                        // partway through and ends the loop in the catch.
                        acervo = new MAcervo()
                        {
                            Arquivo_indexar = el[TripleDesDecryptor.Decrypt("AhpHIYA7Z3Z1OCAmiGj8Pg==")].InnerText,
                            Autor = el[TripleDesDecryptor.Decrypt("IqWcm40HgaQ=")].InnerText,
                            Classificacao = el[TripleDesDecryptor.Decrypt("gxAWQdFwRG7Qq/VBaTMyPw==")].InnerText,
                            Cod_acervo = el[TripleDesDecryptor.Decrypt("KRe1omRqDnt3Epcq0J5BwQ==")].InnerText,
                            Cod_empresa = el[TripleDesDecryptor.Decrypt("TAO41cGGoXof4RthYYrSlw==")].InnerText,
                            Cod_nivel_permissao = el[TripleDesDecryptor.Decrypt("HNFKaXnxzJgavE1q31D2sF/cI/UDHpqK")].InnerText,
                            Cod_sit_acervo = el[TripleDesDecryptor.Decrypt("rKeRDPc+NoUGVdP2PmWdkg==")].InnerText,
                            Cod_tipo_obra = el[TripleDesDecryptor.Decrypt("TUpHQfo3R9ddxCLnIgcAvQ==")].InnerText,
                            Descricao = el[TripleDesDecryptor.Decrypt("JAIQAuyfANZ07VVCXpLCEA==")].InnerText,
                            Desc_tipo_obra = el[TripleDesDecryptor.Decrypt("iVecffVsYCpi9oU+nN1r6w==")].InnerText,
                            Gera_773 = el[TripleDesDecryptor.Decrypt("XhN050hz/WqmZxFCQQWlmw==")].InnerText,
                            Gera_exemplar = el[TripleDesDecryptor.Decrypt("IMje+U9Mzaq2B6YeGdZXYg==")].InnerText,
                            Icone = el[TripleDesDecryptor.Decrypt("AZJVT+X7wfY=")].InnerText,
                            Isbn_issn = el[TripleDesDecryptor.Decrypt("rDKN8oFRyICn3hk3N09fHw==")].InnerText,
                            Link_capa = el[TripleDesDecryptor.Decrypt("omnn4coEtGeLbvgOhaz9UA==")].InnerText,
                            Obra = el[TripleDesDecryptor.Decrypt("XSe7aHVrq0w=")].InnerText,
                            Permite_arquivo_exemplar = el[TripleDesDecryptor.Decrypt("qYTeh5BIR08CGkchgDtndulQ/ODtjdSkpmcRQkEFpZs=")].InnerText,
                            Permite_arquivo_vinculo = el[TripleDesDecryptor.Decrypt("qYTeh5BIR08CGkchgDtndlO//6Erj+Nx")].InnerText,
                            Possui_doc_online = el[TripleDesDecryptor.Decrypt("M8cANTNGx5oOdAB9A7PXiN6iaudgkZRm")].InnerText,
                            Possui_out_titulos = el[TripleDesDecryptor.Decrypt("elSV0h7Aa0dWEfJ+6Aan+cZqAmFfNXqX")].InnerText,
                            Qtde_comentarios = el[TripleDesDecryptor.Decrypt("bg8yImfx1lQolRQrLWWsEqZnEUJBBaWb")].InnerText,
                            Referencia = el[TripleDesDecryptor.Decrypt("iPnr1YM6X78LYbpXurnZUQ==")].InnerText,
                            Referencia_sem_tag = el[TripleDesDecryptor.Decrypt("iPnr1YM6X796p0oOVevB76rB8Zqu9zpy")].InnerText,
                            Resumo = el[TripleDesDecryptor.Decrypt("WEgTpQsYR5s=")].InnerText,
                            Tem_773_relacionado = el[TripleDesDecryptor.Decrypt("Bt2rKXLPmrVptmIczw6AzebtLlTfGqQJ")].InnerText,
                            Total_titulos = el[TripleDesDecryptor.Decrypt("wlQ/oa0GN99mIEO3If/p8g==")].InnerText,
                            Tot_exemplares = el[TripleDesDecryptor.Decrypt("dDKvLYoYTqKBN3A8Y5QB8w==")].InnerText
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // acervo keeps whatever was assigned before the failure, or the empty record.
                Msg = String.Format(TripleDesDecryptor.Decrypt("kWsFFh/I21+09z1RsMIH7A=="), ex.Message);
            }

            return acervo;
        }

        /// <summary>
        /// The text without its accents, e.g. "Título" becomes "Titulo".
        /// </summary>
        public string RemoverAcento(string texto)
        {
            // FormD splits each accented letter into a base letter and combining marks. For
            // example, "ç" becomes "c" plus a combining cedilla. A null texto throws here.
            var decomposto = texto.Normalize(NormalizationForm.FormD);
            // Removes only characters in the NonSpacingMark category, so spacing letters, digits
            // and punctuation pass through.
            var semAcento = decomposto.Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            // FormC recomposes whatever sequences remain after the marks are removed.
            return new string(semAcento.ToArray()).Normalize(NormalizationForm.FormC);
        }
    }
}
