/*
 * Exposes a delta's expected hash and hash algorithm, and replays its commands through a
 * literal-bytes callback and a two-long copy callback.
 */
using System;
using CalviTor.Patch.Launcher.Hash;

namespace CalviTor.Patch.Launcher
{
    internal interface IDeltaReader
    {
        byte[] ExpectedHash { get; }

        IHashAlgorithm HashAlgorithm { get; }

        void Apply ( Action<byte[]> writeData, Action<long, long> copy );
    }
}
