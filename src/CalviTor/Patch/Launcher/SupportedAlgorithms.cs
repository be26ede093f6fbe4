using System.Security.Cryptography;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{
    internal static class SupportedAlgorithms
    {
        public static class Hashing
        {
            /// <summary>
            /// Creates the hash algorithm named in a delta file, such as "SHA1" or "SHA256".
            /// </summary>
            public static IHashAlgorithm Create ( string algorithm )
            {
                if ( !( CryptoConfig.CreateFromName ( algorithm ) is HashAlgorithm hash ) )
                    throw new CorruptFileFormatException ( "The hash algorithm " + algorithm + " is not supported." );

                return new HashAlgorithmWrapper ( algorithm, hash );
            }
        }
    }
}
