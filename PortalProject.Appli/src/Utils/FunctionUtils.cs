/*
 * Static helpers that reformat pt-BR numeric text, compute an absence percentage, map a percentage
 * to a display colour, and clear local tables through the FactoryApplication getters.
 */
using PortalProject.Appli.Factory;
using System;

namespace PortalProject.Appli.Utils
{
    public class FunctionUtils
    {
        public static string RetornaValor(string valor)
        {
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("pt-BR");

            // Empty input returns "0" rather than "0.00". A null valor throws here, and
            // non-numeric text throws FormatException in the parse below.
            if (valor.Equals(""))
            {
                return "0";
            }
            else
            {
                // Parsed with pt-BR rules (comma as decimal separator, dot for grouping) but
                // formatted with the current culture. For example, "1.234,5" becomes 1234.5 and
                // prints as "1,234.50" under en-US.
                return decimal.Parse(valor, cultureInfo.NumberFormat).ToString("N2");
            }
        }

        public static decimal CalculaFrequencia(int quantidadeAulas, int falta)
        {
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo("pt-BR");

            decimal faltas ;

            decimal aulas;

            faltas = decimal.Parse(falta.ToString(), cultureInfo.NumberFormat);

            aulas = decimal.Parse(quantidadeAulas.ToString(), cultureInfo.NumberFormat);

            // This is the share of classes missed, not attended: 3 faltas out of 20 aulas gives
            // 15. Zero aulas throws DivideByZeroException.
            return (faltas / aulas) * 100;

        }

        public static string RetornaCorFrequencia(decimal Frequencia)
        {
            string cor = "";
            // The checks run in sequence without else, but the ranges don't overlap. So 14.9 is
            // Green, 15 and 24.9 are #d6bd00, exactly 25 is #FFA500, and anything above 25 is Red.
            if (Frequencia < 15)
            {
                cor = "Green";
            }
            if (Frequencia >= 15 & Frequencia < 25)
            {
                cor = "#d6bd00";
            }
            if (Frequencia == 25)
            {
                cor = "#FFA500";
            }
            if (Frequencia > 25)
            {
                cor = "Red";
            }
            return cor;
        }

        public static void LimparBanco(bool All)
        {
            // Always clears these nine tables through each application's DeletaAll; every line
            // gets a new application object from the factory.
            FactoryApplication.GetInstance().getDisciplinaApplication().DeletaAll();
            FactoryApplication.GetInstance().getProfessorApplication().DeletaAll();
            FactoryApplication.GetInstance().getAulaApplication().DeletaAll();
            FactoryApplication.GetInstance().getMaterialApplication().DeletaAll();
            FactoryApplication.GetInstance().getAulaFrequenciaApplication().DeletaAll();
            FactoryApplication.GetInstance().getNotaApplication().DeletaAll();
            FactoryApplication.GetInstance().getAtividadeApplication().DeletaAll();
            FactoryApplication.GetInstance().getHorarioApplication().DeletaAll();
            FactoryApplication.GetInstance().getAnotacaoApplication().DeletaAll();

            // Only a full wipe also removes the course-period, course, period and user data.
            if (All.Equals(true))
            {
                FactoryApplication.GetInstance().getCursoPeriodoApplication().DeletaAll();
                FactoryApplication.GetInstance().getCursoApplication().DeletaAll();
                FactoryApplication.GetInstance().getPeriodoLetivoApplication().DeletaAll();
                FactoryApplication.GetInstance().getUsuarioApplication().DeletaAll();
            }
        }

    }
}
