/*
 * A parameterless factory whose covariant T lets an IFactory of a derived type serve as an
 * IFactory of its base.
 */
namespace Core.Framework.Extension.Factories
{
    public interface IFactory<out T>
    {
        T Create();
    }
}
