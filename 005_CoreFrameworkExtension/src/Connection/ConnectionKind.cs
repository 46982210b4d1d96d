namespace Core.Framework.Extension.Connection
{
    /// <summary>
    /// The kind of an endpoint's connection; the library reads no member of it yet.
    /// </summary>
    public enum ConnectionKind
    {
    }
}
