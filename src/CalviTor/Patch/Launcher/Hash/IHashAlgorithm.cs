/*
 * A named hash over a whole stream or a buffer slice; the name is written into delta metadata.
 */
using System.IO;

namespace CalviTor.Patch.Launcher.Hash
{
    internal interface IHashAlgorithm
    {
        string Name { get; }

        byte[] ComputeHash ( Stream stream );

        byte[] ComputeHash ( byte[] buffer, int offset, int length );
    }
}
