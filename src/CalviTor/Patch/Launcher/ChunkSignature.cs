namespace CalviTor.Patch.Launcher
{
    /// <summary>
    /// One chunk of the basis file: where it starts, how long it is, and its weak and strong hashes.
    /// </summary>
    internal sealed class ChunkSignature
    {
        public long StartOffset;

        public int Length;

        public uint RollingChecksum;

        public byte[] Hash;
    }
}
