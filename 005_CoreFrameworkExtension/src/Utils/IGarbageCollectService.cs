namespace Core.Framework.Extension.Utils
{
    public interface IGarbageCollectService
    {
        /// <summary>
        /// Forces a full collection; aggressive also runs pending finalizers and collects again.
        /// </summary>
        void Collect(bool aggressive = false);
    }
}
