/*
 * Adapts a framework HashAlgorithm to IHashAlgorithm by keeping a name beside it and forwarding
 * both ComputeHash calls unchanged.
 */
using System.IO;

namespace CalviTor.Patch.Launcher.Hash
{
    /// <summary>
    /// A framework hash algorithm under the name written into the delta file.
    /// </summary>
    internal sealed class HashAlgorithmWrapper : IHashAlgorithm
    {
        private readonly System.Security.Cryptography.HashAlgorithm algorithm;

        public HashAlgorithmWrapper ( string name, System.Security.Cryptography.HashAlgorithm algorithm )
        {
            Name            = name;
            // The wrapper never disposes the algorithm; its lifetime stays with the caller.
            this.algorithm  = algorithm;
        }

        public string Name { get; }

        public byte[] ComputeHash ( Stream stream )
        {
            return algorithm.ComputeHash ( stream );
        }

        /// <summary>
        /// Only the slice from offset for length bytes is hashed, as in the framework overload.
        /// </summary>
        public byte[] ComputeHash ( byte[] buffer, int offset, int length )
        {
            return algorithm.ComputeHash ( buffer, offset, length );
        }
    }
}
