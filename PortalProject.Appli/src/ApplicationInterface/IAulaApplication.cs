/*
 * Extends the generic Aula repository with a string-returning SalvarAtualizar and three queries
 * that return Aula sequences, two keyed by a CodigoDisciplina string and one by an integer
 * CodigoAula. Three further calls map request objects to response types.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Data.Business;
using System.Collections.Generic;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IAulaApplication : IGenericRepository<Aula>
    {
        string SalvarAtualizar(Aula aula);
        IEnumerable<Aula> RetornaAulasNãoVistas(string CodigoDisciplina);
        IEnumerable<Aula> RetornaAulasVistas(string CodigoDisciplina);
        IEnumerable<Aula> RetornaDetalheAula(int CodigoAula);
        AulasResponse RetornaPlanoDeAula(AulaRequest aulaRequest);
        MessageResponse AulaAcesso(ControleAcessoAulaRequest acessoRequest);
        AulaResponse RetornaAula(AulaDetalheRequest aulaDetalheRequest);
    }
}
