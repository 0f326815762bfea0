/*
 * Reply listing DisciplinaFrequencia entities under AulasFrequencia, with a message. Both start
 * empty, so omitted fields stay non-null after deserialization.
 */
using System.Collections.Generic;
using PortalProject.Data.Business;

namespace PortalProject.Appli.ServiceResponse
{
	public class FrequenciaResponse
	{
        public List<DisciplinaFrequencia> AulasFrequencia { get; set; }
        public string Mensagem { get; set; }

        public FrequenciaResponse()
        {
            AulasFrequencia = new List<DisciplinaFrequencia>();
            Mensagem = "";
        }
    }
}
