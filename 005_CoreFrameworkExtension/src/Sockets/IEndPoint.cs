namespace Core.Framework.Extension.Sockets
{
    /// <summary>
    /// A proxy point that a socket connects through.
    /// </summary>
    public interface IEndPoint
    {
    }
}
