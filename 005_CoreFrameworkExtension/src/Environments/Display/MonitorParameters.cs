namespace Core.Framework.Extension.Environments.Display
{
    /// <summary>
    /// One monitor as IDisplayService describes it; the library reads none of its values.
    /// </summary>
    public readonly struct MonitorParameters
    {
    }
}
