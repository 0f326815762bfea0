/*
 * Defines a contract with one parameterless method that returns a string.
 */
namespace RequisicaoPattern
{
    public interface Identificador
    {
        string BuscarIndentificadorTelefone();
    }
}
