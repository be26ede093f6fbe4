/*
 * Reads a binary delta stream and hands its commands to caller-supplied callbacks. A metadata
 * header is parsed once, lazily: magic bytes, format version 1, the hash algorithm name, the
 * expected hash, and an end marker. Apply, ExpectedHash and HashAlgorithm all parse the header
 * first, so any of them may be called first. Apply then walks the command stream, reporting
 * progress after each command byte.
 */
using System;
using System.IO;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{


    internal sealed class BinaryDeltaReader : IDeltaReader
    {

        private readonly System.IO.BinaryReader binaryReader;


        private readonly IProgressReporter progressReporter;


        private byte[] expectedHash;


        private IHashAlgorithm hashAlgorithm;


        /// <summary>
        /// Set only after the whole header validates, so a failed parse is retried from offset zero
        /// on the next call.
        /// </summary>
        private bool hasReadMetadata;


        public void Apply ( Action<byte[]> writeData, Action<long, long> copy ) {
            var totalSize = binaryReader.BaseStream.Length;

            EnsureMetadata();

            // Runs until the position reaches the stream length captured before the header was
            // parsed.
            while ( binaryReader.BaseStream.Position != totalSize ) {
                var command = binaryReader.ReadByte();

                progressReporter.ReportProgress ( "Applying delta", binaryReader.BaseStream.Position, totalSize );

                // Command 96 carries two Int64 operands, a start and a length, which the copy
                // callback receives unchanged.
                if ( command == 96 ) {
                    var start   = binaryReader.ReadInt64();
                    var length  = binaryReader.ReadInt64();
                    copy(start, length);
                    continue;
                }
                // Any byte other than 96 or 128 is skipped without reading operands.
                if ( command != 128 ) {
                    continue;
                }

                var dataLength = binaryReader.ReadInt64();
                long dataRead = 0L;
                while ( dataRead < dataLength ) {
                    // Literal data is delivered in chunks of at most 4194304 bytes, so a 10 MiB
                    // block arrives as 4, 4 and 2 MiB.
                    var data = binaryReader.ReadBytes((int)Math.Min(dataLength - dataRead, 4194304L));
                    dataRead += data.Length;
                    writeData(data);
                }

            }
        }


        public byte[] ExpectedHash
        {
            get
            {
                EnsureMetadata();
                return expectedHash;
            }
        }


        public IHashAlgorithm HashAlgorithm
        {
            get
            {
                EnsureMetadata();
                return hashAlgorithm;
            }
        }


        private void EnsureMetadata()
        {
            if ( hasReadMetadata ) {
                return;
            }

            // The stream must support seeking, because the header is read from offset zero.
            binaryReader.BaseStream.Seek ( 0L, SeekOrigin.Begin );

            if ( !BinaryComparer.CompareArray ( binaryReader.ReadBytes ( BinaryFormat.DeltaHeader.Length ), BinaryFormat.DeltaHeader ) )
                throw new CorruptFileFormatException ( "The delta file appears to be corrupt." );

            if ( binaryReader.ReadByte() != 1 )
                throw new CorruptFileFormatException ( "The delta file uses a newer file format than this program can handle." );

            var hashAlgorithmName = binaryReader.ReadString();
            hashAlgorithm         = SupportedAlgorithms.Hashing.Create ( hashAlgorithmName );

            // The expected hash is length-prefixed with an Int32.
            var hashLength  = binaryReader.ReadInt32();
            expectedHash    = binaryReader.ReadBytes ( hashLength );

            var endOfMetadata = binaryReader.ReadBytes ( BinaryFormat.EndOfMetadata.Length );

            if ( !BinaryComparer.CompareArray ( BinaryFormat.EndOfMetadata, endOfMetadata ) )
                throw new CorruptFileFormatException ( "The signature file appears to be corrupt." );

            hasReadMetadata = true;
        }

        public BinaryDeltaReader ( Stream stream, IProgressReporter progressReporter )
        {
            binaryReader = new BinaryReader ( stream );

            // A null reporter is replaced by a NullProgressReporter, so Apply can call it
            // unconditionally.
            this.progressReporter  	= progressReporter ?? new NullProgressReporter();
        }
	}
}
