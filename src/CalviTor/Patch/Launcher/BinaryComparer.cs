/*
 * Compares two byte arrays by length, then byte by byte, stopping at the first difference; a null
 * array throws.
 */
namespace CalviTor.Patch.Launcher
{
    internal static class BinaryComparer
    {
        public static bool CompareArray ( byte[] a, byte[] b )
        {
            if ( a.Length != b.Length ) {
                return false;
            }

            for ( var i = 0; i < a.Length; i++ ) {
                if ( a[i] != b[i] ) {
                    return false;
                }
            }

            return true;
        }
    }
}
