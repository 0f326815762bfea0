/*
 * Empty class; its constructor does nothing and it holds no state.
 */
namespace IntegracaoServicoRESTPortable
{
    public class MyClass
    {
        public MyClass()
        {
        }
    }
}
