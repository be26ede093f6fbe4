/*
 * Serializes a delta through a BinaryWriter over the given stream: WriteMetadata writes the
 * header, copy and data commands follow in the order they are called, and Finish flushes.
 */
using System;
using System.IO;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// Writes a delta in the form <see cref="BinaryDeltaReader"/> reads: metadata, then copy (96)
    /// and data (128) commands.
    /// </summary>
    internal sealed class BinaryDeltaWriter : IDeltaWriter
    {
        private readonly BinaryWriter writer;

        public BinaryDeltaWriter ( Stream stream )
        {
            writer = new BinaryWriter ( stream );
        }

        public void WriteMetadata ( IHashAlgorithm hashAlgorithm, byte[] expectedNewFileHash )
        {
            // The header, the byte 1, the hash name as a length-prefixed string, the hash length
            // as a four-byte int, the hash bytes, then the end-of-metadata marker.
            writer.Write ( BinaryFormat.DeltaHeader );
            writer.Write ( (byte)1 );
            writer.Write ( hashAlgorithm.Name );
            writer.Write ( expectedNewFileHash.Length );
            writer.Write ( expectedNewFileHash );
            writer.Write ( BinaryFormat.EndOfMetadata );
        }

        public void WriteCopyCommand ( ByteRange segment )
        {
            writer.Write ( (byte)96 );
            writer.Write ( segment.Start );
            // The length is End minus Start, so a range from 100 to 150 is written as 100, then
            // 50.
            writer.Write ( segment.End - segment.Start );
        }

        public void WriteDataCommand ( Stream source, long offset, long length )
        {
            writer.Write ( (byte)128 );
            writer.Write ( length );

            // The builder is still scanning the source, so its position is put back afterwards.
            var originalPosition = source.Position;
            source.Seek ( offset, SeekOrigin.Begin );

            // The copy goes through a buffer of at most 4 MiB, so a large literal run is never
            // held whole; a zero length writes only the command byte and its length.
            var buffer = new byte[(int)Math.Min ( length, 4194304L )];
            while ( length > 0 ) {
                var read = source.Read ( buffer, 0, (int)Math.Min ( length, buffer.Length ) );
                writer.Write ( buffer, 0, read );
                length -= read;
            }

            source.Seek ( originalPosition, SeekOrigin.Begin );
        }

        public void Finish()
        {
            // This flushes without disposing the writer, so the stream stays open for the caller.
            writer.Flush();
        }
    }
}
