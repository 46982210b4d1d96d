/*
 * Listener callbacks for simple events, either without a payload or with one value.
 */
namespace Core.Framework.Extension.Application.Events.Simple
{
    public interface ISimpleEventListener
    {
        void OnEvent();
    }

    public interface ISimpleEventListener<T>
    {
        void OnEvent(T value);
    }
}
