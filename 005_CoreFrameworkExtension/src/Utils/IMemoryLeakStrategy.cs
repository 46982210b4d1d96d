namespace Core.Framework.Extension.Utils
{
    /// <summary>
    /// What MemoryLeakHelper does with an object: CreateLeak keeps it reachable, Dispose lets it go.
    /// </summary>
    public interface IMemoryLeakStrategy
    {
        void CreateLeak(object o);

        void Dispose(object o);
    }
}
