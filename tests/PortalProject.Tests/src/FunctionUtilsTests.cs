/*
 * Checks the formatting rules in FunctionUtils: money text read and written in pt-BR, the absence
 * percentage, and the color band chosen for a percentage.
 */
using PortalProject.Appli.Utils;
using System;
using System.Globalization;
using Xunit;

namespace PortalProject.Tests
{
    /// <summary>
    /// The rules that the grades, payment slips and attendance pages format their values with.
    /// </summary>
    public class FunctionUtilsTests
    {
        [Fact]
        public void RetornaValorLePtBrEFormataComDuasCasas()
        {
            // Parsing and formatting follow the current culture, so pt-BR is set first. "1234,5"
            // gains a thousands dot and two decimals, and empty text gives "0".
            CultureInfo.CurrentCulture = new CultureInfo("pt-BR");

            Assert.Equal("1.234,50", FunctionUtils.RetornaValor("1234,5"));
            Assert.Equal("0", FunctionUtils.RetornaValor(""));
        }

        [Fact]
        public void CalculaFrequenciaDaAPorcentagemDeFaltas()
        {
            // Gives absences as a percentage of classes: 6 of 40 gives 15. Zero classes throws
            // DivideByZeroException.
            Assert.Equal(15m, FunctionUtils.CalculaFrequencia(40, 6));
            Assert.Throws<DivideByZeroException>(() => FunctionUtils.CalculaFrequencia(0, 1));
        }

        /// <summary>
        /// The cases pin the band edges: below 15 is Green, 15 up to 24.99 gets the same color,
        /// exactly 25 gets its own, and 25.01 is Red.
        /// </summary>
        [Theory]
        [InlineData("14.99", "Green")]
        [InlineData("15", "#d6bd00")]
        [InlineData("24.99", "#d6bd00")]
        [InlineData("25", "#FFA500")]
        [InlineData("25.01", "Red")]
        public void RetornaCorFrequenciaPorFaixa(string frequencia, string cor)
        {
            Assert.Equal(cor, FunctionUtils.RetornaCorFrequencia(decimal.Parse(frequencia, CultureInfo.InvariantCulture)));
        }
    }
}
