/*
 * Hands out application-layer objects behind their interfaces from a single lazily created factory
 * instance. Callers go through GetInstance and then one of the get methods, as
 * FunctionUtils.LimparBanco does for every table it clears. Each get method builds a new object on
 * every call, so two calls never return the same instance. The factory keeps no state besides its
 * own singleton reference. The AcervoApplication it builds is the GenericRepository-based class
 * defined above.
 */
using PortalProject.Appli.ApplicationImpl;
using PortalProject.Appli.ApplicationInterface;
using PortalProject.Appli.ViewModel;

namespace PortalProject.Appli.Factory
{
    public class FactoryApplication
    {
        /// <summary>
        /// Cached singleton; null until the first GetInstance call creates it.
        /// </summary>
        static FactoryApplication factoryApplication;

        /// <summary>
        /// Private so that GetInstance is the only way to obtain a factory.
        /// </summary>
        private FactoryApplication()
        {

        }

        public static FactoryApplication GetInstance()
        {
            // The first call creates the instance; every later call finds the field non-null and
            // returns that same object.
            if (factoryApplication == null)
                factoryApplication = new FactoryApplication();

            return factoryApplication;
        }

        /// <summary>
        /// Returns a fresh AtividadeApplication on each call. The same pattern holds for every get
        /// method below: one new object per call and nothing cached.
        /// </summary>
        public IAtividadeApplication getAtividadeApplication()
        {
            return new AtividadeApplication();
        }

        public IForumApplication getForumApplication()
        {
            return new ForumApplication();
        }

        public IAnexoApplication getAnexoApplication()
        {
            return new AnexoApplication();
        }

        public IPlanoDeEnsinoApplication getPlanoDeEnsinoApplication()
        {
            return new PlanoDeEnsinoApplication();
        }

        public ISolicitacaoApplication getSolicitacaoApplication()
        {
            return new SolicitacaoApplication();
        }

        public IAlunoApplication getAlunoApplication()
        {
            return new AlunoApplication();
        }

        public INotificacaoApplication getNotificacaoApplication()
        {
            return new NotificacaoApplication();
        }

        public IBoletoApplication getBoletoApplication()
        {
            return new BoletoApplication();
        }

        public ISincronizarAnotacaoApplication getSincronizarAnotacaoApplication()
        {
            return new SincronizarAnotacaoApplication();
        }

        public IAnotacaoApplication getAnotacaoApplication()
        {
            return new AnotacaoApplication();
        }

        public ICursoPeriodoApplication getCursoPeriodoApplication()
        {
            return new CursoPeriodoApplication();
        }

        public IAulaApplication getAulaApplication()
        {
            return new AulaApplication();
        }

        public IAulaFrequenciaApplication getAulaFrequenciaApplication()
        {
            return new AulaFrequenciaApplication();
        }

        /// <summary>
        /// Builds the AcervoApplication defined above, whose operations all come from
        /// GenericRepository&lt;Acervo&gt;.
        /// </summary>
        public IAcervoApplication getAcervoApplication()
        {
            return new AcervoApplication();
        }

        public ISincronizarApplication getSincronizarApplication()
        {
            return new SincronizarApplication();
        }

        public ICursoApplication getCursoApplication()
        {
            return new CursoApplication();
        }

        public IDisciplinaApplication getDisciplinaApplication()
        {
            return new DisciplinaApplication();
        }

        public IHorarioApplication getHorarioApplication()
        {
            return new HorarioApplication();
        }

        public IMaterialApplication getMaterialApplication()
        {
            return new MaterialApplication();
        }

        public INotaApplication getNotaApplication()
        {
            return new NotaApplication();
        }

        public IPeriodoLetivoApplication getPeriodoLetivoApplication()
        {
            return new PeriodoLetivoApplication();
        }

        public IProfessorApplication getProfessorApplication()
        {
            return new ProfessorApplication();
        }

        public IUsuarioApplication getUsuarioApplication()
        {
            return new UsuarioApplication();
        }
    }
}
