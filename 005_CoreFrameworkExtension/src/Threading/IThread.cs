namespace Core.Framework.Extension.Threading
{
    /// <summary>
    /// A thread that runs its delegate once started.
    /// </summary>
    public interface IThread : IThreadBase
    {
        void Start();
    }

    /// <summary>
    /// A thread whose delegate receives the state given to Start.
    /// </summary>
    public interface IThread<in T> : IThreadBase
    {
        void Start(T state);
    }
}
