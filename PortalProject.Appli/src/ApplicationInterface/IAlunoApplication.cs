/*
 * Adds to the generic Aluno repository a lookup that maps an AlunoRequest to MAluno view models,
 * and a boolean check that takes a numRegistroRM string.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ViewModel;
using System;
using System.Collections.Generic;
using PortalProject.Data.Business;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IAlunoApplication : IGenericRepository<Aluno>
    {
        IEnumerable<MAluno> RetornaAlunosTurma(AlunoRequest alunoRequest);
        bool VerificaContato(String numRegistroRM);
    }
}
