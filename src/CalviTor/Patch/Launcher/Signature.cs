using System.Collections.Generic;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// The chunk signatures of a basis file with the algorithms that made them.
    /// </summary>
    internal sealed class Signature
    {
        public Signature ( IHashAlgorithm hashAlgorithm, PatchChecksumBase rollingChecksumAlgorithm )
        {
            HashAlgorithm               = hashAlgorithm;
            RollingChecksumAlgorithm    = rollingChecksumAlgorithm;
        }

        public IHashAlgorithm HashAlgorithm { get; }

        public PatchChecksumBase RollingChecksumAlgorithm { get; }

        public List<ChunkSignature> Chunks { get; } = new List<ChunkSignature>();
    }
}
