/*
 * Declares a search returning MAcervo records by column, term, ordering and type, plus
 * RemoverAcento.
 */
using PortalProject.Appli.ViewModel;
using System.Collections.Generic;

namespace PortalProject.Biblioteca
{
    public interface IBiblioteca
    {
        List<MAcervo> Consulta(string coluna, string termo, string ordena, string tipo);
        string RemoverAcento(string x);
    }
}
