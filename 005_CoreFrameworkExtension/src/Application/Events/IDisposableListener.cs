/*
 * Declares listener callbacks that take zero to four arguments. The type parameters are
 * contravariant, so a listener written for a base type can receive values of derived types.
 */
using Core.Framework.Extension.Threading;

namespace Core.Framework.Extension.Application.Events
{
    public interface IDisposableListener
    {
        void OnEvent();
    }

    public interface IDisposableListener<in T>
    {
        void OnEvent(T value);
    }

    public interface IDisposableListener<in T1, in T2>
    {
        void OnEvent(T1 first, T2 second);
    }

    public interface IDisposableListener<in T1, in T2, in T3>
    {
        void OnEvent(T1 first, T2 second, T3 third);
    }

    public interface IDisposableListener<in T1, in T2, in T3, in T4>
    {
        void OnEvent(T1 first, T2 second, T3 third, T4 fourth);
    }
}
