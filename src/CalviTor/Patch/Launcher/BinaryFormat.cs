using System.Text;

namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// Markers of the delta file: the header it opens with and the marker that closes its metadata.
    /// </summary>
    internal static class BinaryFormat
    {
        public static readonly byte[] DeltaHeader = Encoding.ASCII.GetBytes ( "BINDELTA" );

        public static readonly byte[] EndOfMetadata = Encoding.ASCII.GetBytes ( "ENDMETA" );
    }
}
