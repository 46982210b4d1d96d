/*
 * A two-argument factory with contravariant parameters and a covariant result.
 */
namespace Core.Framework.Extension.Factories
{
    public interface IFactory<in TParameter1, in TParameter2, out TResult>
    {
        TResult Create(TParameter1 parameter1, TParameter2 parameter2);
    }
}
