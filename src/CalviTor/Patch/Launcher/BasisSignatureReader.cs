/*
 * Builds a signature of a basis stream by reading it from the start in blocks of chunkSize bytes
 * and recording each block's offset, length, rolling checksum and strong hash.
 */
using System.IO;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// Signs a basis stream in fixed-size chunks; the last chunk holds what is left.
    /// </summary>
    internal sealed class BasisSignatureReader : ISignatureReader
    {
        private readonly Stream basis;

        private readonly IHashAlgorithm hashAlgorithm;

        private readonly int chunkSize;

        public BasisSignatureReader ( Stream basis, IHashAlgorithm hashAlgorithm, int chunkSize )
        {
            this.basis          = basis;
            this.hashAlgorithm  = hashAlgorithm;
            this.chunkSize      = chunkSize;
        }

        public Signature ReadSignature()
        {
            var signature   = new Signature ( hashAlgorithm, new PatchChecksum() );
            var buffer      = new byte[chunkSize];

            // Rewinding keeps offsets absolute even if the stream was read before, so the stream
            // must be seekable.
            basis.Seek ( 0L, SeekOrigin.Begin );

            int read;
            while ( ( read = basis.Read ( buffer, 0, chunkSize ) ) > 0 ) {
                // StartOffset is taken from Position after the read, so each chunk gets its true
                // offset: 10 bytes with chunkSize 4 give chunks at 0, 4 and 8, of lengths 4, 4 and
                // 2.
                signature.Chunks.Add ( new ChunkSignature {
                    StartOffset     = basis.Position - read,
                    Length          = read,
                    RollingChecksum = signature.RollingChecksumAlgorithm.Checksum16Alt ( buffer, 0, read ),
                    Hash            = hashAlgorithm.ComputeHash ( buffer, 0, read )
                } );
            }

            return signature;
        }
    }
}
