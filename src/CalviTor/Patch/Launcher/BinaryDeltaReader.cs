using System;
using System.IO;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{


    /// <summary>
    /// Reads a delta stream: metadata first, then copy and insert-data instructions until the end
    /// of the stream.
    /// </summary>
    internal sealed class BinaryDeltaReader : IDeltaReader
    {

        private readonly System.IO.BinaryReader binaryReader;


        private readonly IProgressReporter progressReporter;


        private byte[] hashData;


        private IHashAlgorithm hash;


        private bool hasReadMetadata;


        public void Apply ( Action<byte[]> writeData, Action<long, long> copy ) {
            var totalSize = binaryReader.BaseStream.Length;

            // Must run before the loop so the stream sits past the metadata; it seeks to the start
            // only on its first call.
            EnsureMetadata();

            while ( binaryReader.BaseStream.Position != totalSize ) {
                var fileNameLength = binaryReader.ReadByte();

                progressReporter.ReportProgress ( "Applying delta", binaryReader.BaseStream.Position, totalSize );

                // Byte 96 carries two Int64 values, passed to copy in stream order.
                if ( fileNameLength == 96 ) {
                    var value   = binaryReader.ReadInt64();
                    var value2  = binaryReader.ReadInt64();
                    copy(value, value2);
                    continue;
                }
                // Any byte other than 96 or 128 is skipped without reading a payload.
                if ( fileNameLength != 128 ) {
                    continue;
                }

                var num = binaryReader.ReadInt64();
                long num2 = 0L;
                while ( num2 < num ) {
                    // Data is read in chunks of at most 4 MiB, so a 10 MiB block arrives as 4, 4
                    // and 2 MiB writes.
                    var array = binaryReader.ReadBytes((int)Math.Min(num - num2, 4194304L));
                    num2 += array.Length;
                    writeData(array);
                }

            }
        }


        public byte[] ExpectedHash
        {
            get
            {
                EnsureMetadata();
                return hashData;
            }
        }


        public IHashAlgorithm HashAlgorithm
        {
            get
            {
                EnsureMetadata();
                return hash;
            }
        }


        private void EnsureMetadata()
        {
            if ( hasReadMetadata ) {
                return;
            }

            binaryReader.BaseStream.Seek ( 0L, SeekOrigin.Begin );

            if ( !BinaryComparer.CompareArray ( binaryReader.ReadBytes ( BinaryFormat.DeltaHeader.Length ), BinaryFormat.DeltaHeader ) )
                throw new CorruptFileFormatException ( "The delta file appears to be corrupt." );

            // Only format version 1 is accepted.
            if ( binaryReader.ReadByte() != 1 )
                throw new CorruptFileFormatException ( "The delta file uses a newer file format than this program can handle." );

            var rootHash    = binaryReader.ReadString();
            hash            = SupportedAlgorithms.Hashing.Create ( rootHash );

            var hashLength  = binaryReader.ReadInt32();
            hashData        = binaryReader.ReadBytes ( hashLength );

            var endOfMetadata = binaryReader.ReadBytes ( BinaryFormat.EndOfMetadata.Length );

            if ( !BinaryComparer.CompareArray ( BinaryFormat.EndOfMetadata, endOfMetadata ) )
                throw new CorruptFileFormatException ( "The signature file appears to be corrupt." );

            // Set only after every check passes, so a failed parse is retried on the next access.
            hasReadMetadata = true;
        }

        public BinaryDeltaReader ( Stream stream, IProgressReporter progressReporter )
        {
            binaryReader = new BinaryReader ( stream );

            this.progressReporter  	= progressReporter ?? new NullProgressReporter();
        }
	}
}
