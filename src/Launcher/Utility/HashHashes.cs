using System;
using System.IO;
using System.Security.Cryptography;
using Launcher.Core;

namespace Launcher.Utility
{
    /// <summary>
    /// The hash a build definition records for a file: the SHA1 of its content in lowercase hex.
    /// </summary>
    public static class HashHashes
    {
        public static string Hash(string path, FileStorage fileSystem)
        {
            using (Stream stream = fileSystem.Open(FilePath.Create(path), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Convert.ToHexString(SHA1.HashData(stream)).ToLowerInvariant();
            }
        }
    }
}
