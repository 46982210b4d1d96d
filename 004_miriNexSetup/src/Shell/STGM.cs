namespace miriNex.Setup.Shell
{
    /// <summary>
    /// Storage modes passed to IPersistFile.Load; the values must match the native ones.
    /// </summary>
    public enum STGM
    {
        STGM_DIRECT = 0
    }
}
