/*
 * Abstracts a disposable socket that connects to a remote endpoint or a proxy point and wraps
 * itself as a network stream with read and write timeouts.
 */
using Core.Framework.Extension.Connection;
using System;

namespace Core.Framework.Extension.Sockets
{
    public interface ISocket : IDisposable
    {
        bool Connected { get; }

        INetworkStream ToNetworkStream(int readTimeout, int writeTimeout);

        void Connect(IConnectionEndPoint remoteEndPoint);

        void Connect(IEndPoint proxyPoint);
    }
}
