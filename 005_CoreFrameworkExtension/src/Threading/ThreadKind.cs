namespace Core.Framework.Extension.Threading
{
    /// <summary>
    /// The thread an object expects its calls on.
    /// </summary>
    public enum ThreadKind
    {
        Main,
        UI,
        NotImportant,
        Arena
    }
}
