namespace Core.Framework.Extension.Threading.Asserts
{
    public interface IThreadAssert
    {
        /// <summary>
        /// Throws when called on a thread other than the expected one.
        /// </summary>
        void AssertThread();

        int ThreadId();
    }
}
