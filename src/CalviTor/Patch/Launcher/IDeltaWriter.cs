/*
 * The write side of a delta: metadata first, then copy and data commands, then Finish, as
 * BinaryDeltaWriter implements it.
 */
using System.IO;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{
    internal interface IDeltaWriter
    {
        void WriteMetadata ( IHashAlgorithm hashAlgorithm, byte[] expectedNewFileHash );

        void WriteCopyCommand ( ByteRange segment );

        void WriteDataCommand ( Stream source, long offset, long length );

        void Finish();
    }
}
