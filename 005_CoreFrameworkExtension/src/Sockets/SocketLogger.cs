/*
 * Logs the stages of one socket connection under a logger named after the authentication host,
 * connection host and port. The stopwatch runs from BeginConnect until ConnectionEstablished or
 * ConnectionReestablishing stops it. Start does not reset it, so after a failed attempt the next
 * BeginConnect adds to the earlier time instead of starting from zero.
 */
using System;
using System.Diagnostics;
using Core.Framework.Extension.Application.Instrumentation.Log;

namespace Core.Framework.Extension.Sockets
{
    public class SocketLogger
    {
        private readonly string _authenticationHost;
        private readonly string _connectionHost;
        private readonly ILogger _logger;
        private readonly Stopwatch _stopwatch;

        public SocketLogger(string authenticationHost, string connectionHost, int port)
        {
            _authenticationHost = authenticationHost;
            _connectionHost = connectionHost;
            _logger = LoggerFactory.GetClassLogger($"Socket to [{authenticationHost}] host={connectionHost}:{port}");
            _stopwatch = new Stopwatch();
        }

        public void Timeout(int timeoutSeconds)
        {
            _logger.Info($"Timeout {timeoutSeconds} sec has expired");
        }

        public void ConnectionEstablished()
        {
            _stopwatch.Stop();
            _logger.Info($"Connection established in {_stopwatch.ElapsedMilliseconds} ms");
        }

        public void ConnectionReestablishing(Exception exception)
        {
            _stopwatch.Stop();
            // The message names both hosts, and the exception is logged at Warn level.
            _logger.Warn(exception, "Establishing failed. Try to connect using AuthenticationHost (" + _authenticationHost + ") instead of ConnectionHost (" + _connectionHost + ")");
        }

        public void BeginConnect()
        {
            _logger.Info("Establishing socket connection");
            _stopwatch.Start();
        }
    }
}
