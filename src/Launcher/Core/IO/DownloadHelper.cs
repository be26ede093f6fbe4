/*
 * Creates HTTP requests, optionally limited to a byte range, fetches their responses, checks
 * downloaded files against their definitions and validates server certificates.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Launcher.Core.Log;
using Launcher.Utility;

namespace Launcher.Core.IO
{
    public static class DownloadHelper
    {
        public static HttpWebRequest CreateHttpWebRequest(string url, IWebProxy proxy, NetworkCredential credentials)
        {
            // The cast needs an http or https URL; other schemes create a different request type,
            // and the cast throws InvalidCastException.
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = proxy;
            request.Credentials = credentials;
            return request;
        }

        /// <summary>
        /// Asks only for the bytes from start to end, both included.
        /// </summary>
        public static HttpWebRequest CreateHttpWebRequest(string url, long start, long end, IWebProxy proxy, NetworkCredential credentials)
        {
            var request = CreateHttpWebRequest(url, proxy, credentials);
            // For example, start 0 and end 1023 send Range: bytes=0-1023, which asks for 1024
            // bytes.
            request.AddRange(start, end);
            return request;
        }

        public static HttpWebResponse GetResponse(HttpWebRequest request)
        {
            // GetResponse throws WebException on error status codes and network failures instead
            // of returning a response.
            return (HttpWebResponse)request.GetResponse();
        }

        /// <summary>
        /// A downloaded file is valid when it exists with the size its definition gives, and with
        /// its hash where the definition lists one.
        /// </summary>
        public static bool VerifyFiles(List<DownloadedBuildDefinitionEntry> files, FileStorage fileSystem, Logger logger, out List<DownloadedBuildDefinitionEntry> invalidFiles)
        {
            invalidFiles = new List<DownloadedBuildDefinitionEntry>();
            foreach (var file in files)
            {
                var path = FilePath.Create(file.LocalPath);
                // && binds tighter than ||, so the hash is compared only when the definition lists
                // one. The length is read only after FileExists succeeds, and a file of the wrong
                // size is never hashed.
                if (!fileSystem.FileExists(path) || new FileInfo(path.FullPath).Length != file.Definition.Size
                    || !string.IsNullOrEmpty(file.Definition.Hash) && HashHashes.Hash(path.FullPath, fileSystem) != file.Definition.Hash)
                {
                    logger.Warning("Downloaded file is missing or has the wrong size or hash: " + file.LocalPath);
                    invalidFiles.Add(file);
                }
            }

            // An empty list gives true with an empty invalidFiles.
            return invalidFiles.Count == 0;
        }

        public static bool ValidateCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // Any policy error, such as a name mismatch or an untrusted chain, rejects the
            // certificate.
            return sslPolicyErrors == SslPolicyErrors.None;
        }
    }
}
