/*
 * Declares an empty public class with only a parameterless constructor.
 */
namespace RequisicaoPattern
{
	public class MyClass
	{
		public MyClass()
		{
		}
	}
}
