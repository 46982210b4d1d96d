/*
 * A one-argument factory whose in and out variance lets it be assigned to less specific factory
 * types.
 */
namespace Core.Framework.Extension.Factories
{
    public interface IFactory<in TParameter, out TResult>
    {
        TResult Create(TParameter parameter);
    }
}
