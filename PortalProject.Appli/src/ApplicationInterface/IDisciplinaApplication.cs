/*
 * Extends the generic Disciplina repository with an MDisciplina listing, a name lookup by integer
 * id and a string list from RetornaTurmaDisciplina. RetornarDisciplinas maps a DisciplinaRequest
 * to a DisciplinaResponse.
 */
using PortalProject.Appli.ServiceRequest;
using PortalProject.Appli.ServiceResponse;
using PortalProject.Appli.ViewModel;
using PortalProject.Data.Business;
using System;
using System.Collections.Generic;
using PortalProject.Data.Generic;

namespace PortalProject.Appli.ApplicationInterface
{
    public interface IDisciplinaApplication : IGenericRepository<Disciplina>
    {
        IEnumerable<MDisciplina> RetornaDisciplinas();
        String GetNomeDisciplina(int id);
        IEnumerable<string> RetornaTurmaDisciplina();

        DisciplinaResponse RetornarDisciplinas(DisciplinaRequest disciplinaRequest);

    }
}
