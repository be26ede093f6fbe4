/// <summary>
/// A rolling weak checksum: computed over a window, then rolled one byte at a time.
/// </summary>
internal abstract class PatchChecksumBase
{
	public abstract uint Checksum16Alt(byte[] data, int offset, int count);

	public abstract uint Mix16To16(uint value, byte subtrahend, byte addend, int factor);
}
