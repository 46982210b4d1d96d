/*
 * Verifies a downloaded package by comparing its lowercase hex SHA-1 with a hash text file fetched
 * over HTTP from the same location. Each public VerifyHash overload hashes its input, either an
 * open stream or a file opened for reading. VerifyHashInternal then derives the hash-file URI from
 * the package's relative URI, downloads that file's body and compares case-insensitively. A match
 * returns silently; a mismatch is logged and raised as a plain Exception carrying both hashes.
 * Network failures and non-200 statuses surface as exceptions from GetResponse.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using miriNex.Setup.Diagnostic;
using miriNex.Setup.Extensions;
using miriNex.Setup.Tools;

namespace miriNex.Setup.FileSystem
{
    public class HashingService : IHashingService
    {
        #region Fields

        private readonly ISetupLogger _logger = SetupLoggerFactory.GetClassLogger("HashingService");

        #endregion

        #region IHashingService Members

        /// <summary>
        /// Hashes from the stream's current position to its end, so the caller has to position it
        /// at the start. The stream is not disposed here.
        /// </summary>
        public void VerifyHash(Stream stream, string rootUri, string relativeUri)
        {
            var computedHash = ComputeStreamHash(stream);
            VerifyHashInternal(computedHash, rootUri, relativeUri);
        }

        public void VerifyHash(string filePath, string rootUri, string relativeUri)
        {
            var computedHash = ComputeFileHash(filePath);
            VerifyHashInternal(computedHash, rootUri, relativeUri);
        }

        #endregion

        #region Methods

        private void VerifyHashInternal(string computedHash, string rootUri, string relativeUri)
        {
            var hashRelativeUri = GetHashRelativeUri(relativeUri);
            var expectedHash = LoadHash(rootUri, hashRelativeUri);
            // The downloaded text is compared exactly as read, so any extra whitespace or newline
            // in the hash file makes it differ from the 40-character computed hash.
            if (computedHash.Equals(expectedHash, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            var uri = new Uri(rootUri).Combine(relativeUri);
            _logger.Info($"Hash mismatch in path {uri.AbsoluteUri}");
            throw new Exception($"Hash mismatch in path {uri.AbsoluteUri}: actual hash is \"{computedHash}\" when the expected is \"{expectedHash}\".");
        }

        #endregion

        /// <summary>
        /// Static, so callers can hash a local file without an instance. The stream returned
        /// through ExecuteUntilSuccessTool is disposed once hashing finishes.
        /// </summary>
        public static string ComputeFileHash(string path)
        {
            using (var fileStream = ExecuteUntilSuccessTool.Execute(File.OpenRead, path, "ComputeFileHash"))
            {
                return ComputeStreamHash(fileStream);
            }
        }

        private static string ComputeStreamHash(Stream stream)
        {
            using (var sha1 = SHA1.Create())
            {
                // BitConverter yields dash-separated uppercase pairs such as 0A-1B-…, so the
                // dashes are stripped and the result lowercased. SHA-1's 20 bytes become 40 hex
                // characters.
                return BitConverter.ToString(sha1.ComputeHash(stream))
                                   .Replace("-", string.Empty)
                                   .ToLowerInvariant();
            }
        }

        private string LoadHash(string rootUri, string relativeUri)
        {
            // The response, its stream and the reader are all disposed on return. The whole body
            // is read as UTF-8 and used as the expected hash.
            using (var response = GetResponse(rootUri, relativeUri))
            {
                using (var responseStream = response.GetResponseStream())
                {
                    if (responseStream == null)
                    {
                        throw new WebException($"Response error: \"{relativeUri}\"");
                    }

                    using (var streamReader = new StreamReader(responseStream, Encoding.UTF8))
                    {
                        return streamReader.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Returns an open response that the caller must dispose. On any failure, including a
        /// non-200 status, the response is closed and the exception is rethrown with its original
        /// stack.
        /// </summary>
        private HttpWebResponse GetResponse(string rootUri, string relativeUri)
        {
            var absoluteUri = new Uri(rootUri).Combine(relativeUri).AbsoluteUri;
            var request = (HttpWebRequest) WebRequest.Create(absoluteUri);

            HttpWebResponse response = null;
            _logger.Info($"Sending request to {request.RequestUri}");
            try
            {
                response = (HttpWebResponse) request.GetResponse();
                _logger.Info($"Got response from {response.ResponseUri} with StatusCode={response.StatusCode}");

                // Also rejects success codes other than 200, such as 204 No Content, which
                // GetResponse itself does not throw on.
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    throw new WebException($"Response error: \"{relativeUri}\" (code: {response.StatusCode:D})");
                }
            }
            catch (Exception exception)
            {
                _logger.Warn(exception);
                response?.Close();
                throw;
            }

            return response;
        }

        private static string GetHashRelativeUri(string relativeUri)
        {
            // >> Product structure :
            // -ControlSpace/ <- product folder name
            // --app_2.1.32.350/ <- product version folder
            // ---app.7z.sha1 <- package hash file
            return relativeUri + HashFileCreator.HashFileExtension;
        }
    }
}
