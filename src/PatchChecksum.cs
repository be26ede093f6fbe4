/// <summary>
/// Computes 32-bit checksums over byte ranges, repacks 32-bit values, and returns fixed strings for
/// logs, error messages and an update shell script. Every checksum method runs the same two-sum
/// loop. They differ only in the starting values of the two sums and in how far the second sum is
/// shifted before it is OR-ed with the first. Every mix method splits a value with a shift and
/// masks, adjusts the lower part by two bytes, and packs the parts back together. Only
/// Checksum16Alt and Mix16To16 override PatchChecksumBase members, and no state is held, so calls
/// may come in any order.
/// </summary>
internal sealed class PatchChecksum : PatchChecksumBase
{
	public uint Checksum12(byte[] data, int offset, int count)
	{
		int low = 0;
		int high = 0;
		// Each byte is added to low, then the new low is added to high, and both are cut to 16
		// bits by the ushort cast so they wrap instead of growing. If count is zero or negative,
		// the starting values come back unchanged. A range running past the array end throws
		// IndexOutOfRangeException.
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		// With a shift of 12 the two sums overlap: bits 12 to 15 of low are OR-ed with bits 0 to 3
		// of high, so the two parts cannot be read back apart.
		return (uint)((high << 12) | low);
	}

	public uint Mix28To11(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 28) & 0x1F);
		// The ushort casts keep only the low 16 bits of each masked value, so any mask wider than
		// 16 bits acts as its lower half.
		ushort low = (ushort)(value & 0xFFFFFF38u);
		// This can wrap: with low 0, subtrahend 5 and addend 2, low becomes 65533.
		low = (ushort)(low - subtrahend + addend);
		// By precedence this is ((uint)(ushort)(...)) << 11, then OR low. The new high uses the
		// already adjusted low, and its shifted bits overlap bits 11 to 15 of low.
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 11 | low;
	}

	public string GetAddingFileFormat()
	{
		return "Adding new file: {0}";
	}

	public string GetErrorMessageHeader()
	{
		return "\n\nError Message\n";
	}

	public uint Mix24To3(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 24) & 0xFFFFFFA5u);
		ushort low = (ushort)(value & 0x9Bu);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 3 | low;
	}

	public uint Checksum16(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		// With a shift of 16 the sums occupy separate halves. For bytes {1, 2}: low goes 2 then 4,
		// high goes 3 then 7, giving 0x00070004. An empty range gives 0x00010001.
		return (uint)((high << 16) | low);
	}

	public string GetUpdateScriptBody()
	{
		// The text opens with a single quote and stops inside an unfinished osascript argument, so
		// it is not a complete script by itself. It relies on LOG_PATH, OLD_APP_PATH, APP_NAME and
		// TRASHED_APP being set earlier. It polls lsof once a second and exits with status 1 after
		// 10 tries, or if moving the old application fails.
		return "'\n\n            log() {\n                echo \"$(date): $1\" >> \"$LOG_PATH\"\n            }\n\n            log \"Starting launcher update helper script...\"\n\n            log \"Waiting for original app to quit...\"\n            attempts=0\n            while lsof -Fn \"$OLD_APP_PATH\" | grep -q \"$APP_NAME\"; do\n                sleep 1\n                ((attempts++))\n                if [ \"$attempts\" -ge 10 ]; then\n                    log \"ERROR: Timed out waiting for original app to quit.\"\n                    exit 1\n                fi\n            done\n            log \"Original app has quit.\"\n\n            log \"Moving old application to ${TRASHED_APP}\"\n            if ! mv \"$OLD_APP_PATH\" \"$TRASHED_APP\"; then\n                log \"ERROR: Failed to move old application to trash. Aborting.\"\n                exit 1\n            fi\n\n            # Use osascript to move the new app and relaunch.\n            log \"Requesting administrator privileges to move new application.\"\n            osascript -e 'do shell script \"mv \\\"";
	}

	public string GetBatchHeader()
	{
		return "@echo off\n";
	}

	public uint Checksum23(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		// Shifting the int high left by 23 keeps only its low 9 bits, in bits 23 to 31. Bits 16 to
		// 22 stay zero.
		return (uint)((high << 23) | low);
	}

	public string GetShortestPathMethodName()
	{
		return "GetPatchesShortestPath";
	}

	public string GetInstalledFormat()
	{
		return "Installed {0}";
	}

	public uint Mix26To28(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 26) & 0xFFFFFFD0u);
		ushort low = (ushort)(value & 0x5Fu);
		low = (ushort)(low - subtrahend + addend);
		// Only the low 4 bits of the 16-bit result survive the shift, landing in bits 28 to 31.
		// This variant subtracts 1 before the cast.
		return (uint)(ushort)(high - factor * subtrahend + low - 1) << 28 | low;
	}

	public uint Checksum31(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 0;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		// Only bit 0 of high survives, landing in bit 31. The int shift can produce a negative
		// int, which the uint cast reinterprets bit for bit.
		return (uint)((high << 31) | low);
	}

	public uint Mix30To11(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 30) & 0xFFFFFFB2u);
		ushort low = (ushort)(value & 7u);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 11 | low;
	}

	public uint Checksum7(byte[] data, int offset, int count)
	{
		int low = 0;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		// A shift of 7 makes bits 7 to 15 of low overlap the low bits of high.
		return (uint)((high << 7) | low);
	}

	public string GetPathSeparator()
	{
		return "/";
	}

	public uint Checksum12Alt(byte[] data, int offset, int count)
	{
		int low = 0;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 12) | low);
	}

	public string GetLastWritingKey()
	{
		return "LastWriting";
	}

	public uint Checksum28(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 0;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		// Only the low 4 bits of high reach the result, in bits 28 to 31.
		return (uint)((high << 28) | low);
	}

	public uint Mix27To31(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 27) & 0xFFFFFF5Au);
		ushort low = (ushort)(value & 0xFFFFFFCAu);
		low = (ushort)(low - subtrahend + addend);
		// Only bit 0 of the 16-bit result survives the shift of 31.
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 31 | low;
	}

	public uint Mix11To29(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 11) & 0xA7u);
		ushort low = (ushort)(value & 0xFFFFFFAEu);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 29 | low;
	}

	public string GetQuote()
	{
		return "\"";
	}

	public uint Mix18To14(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 18) & 0xA1u);
		ushort low = (ushort)(value & 0xB8u);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 14 | low;
	}

	public uint Mix27To9(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 27) & 0xFFFFFF5Au);
		ushort low = (ushort)(value & 0xFFFFFFBAu);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 9 | low;
	}

	public string AlgorithmName
	{
		get
		{
			return "Adler32";
		}
	}

	public uint Checksum21(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 0;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 21) | low);
	}

	public uint Checksum24(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 24) | low);
	}

	public uint Mix8To7(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 8) & 0x21u);
		ushort low = (ushort)(value & 0x21u);
		low = (ushort)(low - subtrahend + addend);
		// A shift of 7 puts the new high over bits 7 to 15 of low, so the two combine by OR.
		return (uint)(ushort)(high - factor * subtrahend + low - 1) << 7 | low;
	}

	public uint Checksum24Alt(byte[] data, int offset, int count)
	{
		int low = 0;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 24) | low);
	}

	public string GetTrueString()
	{
		return "true";
	}

	public uint Mix23To29(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 23) & 0x67u);
		ushort low = (ushort)(value & 0x51u);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 29 | low;
	}

	public uint Checksum7Alt(byte[] data, int offset, int count)
	{
		int low = 0;
		int high = 1;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 7) | low);
	}

	public override uint Mix16To16(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 16) & 0xFFFFu);
		ushort low = (ushort)(value & 0xFFFFu);
		low = (ushort)(low - subtrahend + addend);
		// Example: value 0x00050003, subtrahend 1, addend 2, factor 1. Here high is 5 and low is
		// 3. Low becomes 3 - 1 + 2 = 4, and high becomes 5 - 1 + 4 - 1 = 7, so the result is
		// 0x00070004.
		return (uint)(ushort)(high - factor * subtrahend + low - 1) << 16 | low;
	}

	public uint Mix1To18(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 1) & 0xFFFFFFD6u);
		ushort low = (ushort)(value & 0xFFFFFF89u);
		low = (ushort)(low - subtrahend + addend);
		// The shift of 18 keeps the low 14 bits of the 16-bit result in bits 18 to 31.
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 18 | low;
	}

	public uint Mix8To28(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 8) & 0x3Du);
		ushort low = (ushort)(value & 0x28u);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 1) << 28 | low;
	}

	/// <summary>
	/// Returns the same text as the AlgorithmName property.
	/// </summary>
	public string GetAlgorithmName()
	{
		return "Adler32";
	}

	public PatchChecksum()
	{
	}

	public override uint Checksum16Alt(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 0;
		for (int i = offset; i < offset + count; i++)
		{
			// This is the same loop as Checksum16, but high starts at 0. For bytes {1, 2}: low
			// goes 2 then 4, high goes 2 then 6, so the result is 0x00060004.
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 16) | low);
	}

	public uint Mix10To5(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 10) & 0xFFFFFF47u);
		ushort low = (ushort)(value & 0xFFFFFF6Bu);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 5 | low;
	}

	public string GetDownloadErrorMessage()
	{
		// Ready-made text that includes line breaks; it has no placeholders to fill.
		return "An error occurred while downloading the required application files.\n\nPlease restart the launcher and try again.";
	}

	public uint Mix13To28(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 13) & 0xFFFFFF51u);
		ushort low = (ushort)(value & 0xFFFFFF68u);
		low = (ushort)(low - subtrahend + addend);
		return (uint)(ushort)(high - factor * subtrahend + low - 1) << 28 | low;
	}

	public string GetPermissionErrorFormat()
	{
		return "Unable to set executing privileges on {FilePath}.";
	}

	public uint Checksum25(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 0;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 25) | low);
	}

	public uint Mix23To23(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 23) & 0x72u);
		ushort low = (ushort)(value & 0xB5u);
		low = (ushort)(low - subtrahend + addend);
		// The shift of 23 keeps the low 9 bits of the 16-bit result in bits 23 to 31.
		return (uint)(ushort)(high - factor * subtrahend + low - 0) << 23 | low;
	}

	public uint Checksum28Alt(byte[] data, int offset, int count)
	{
		int low = 1;
		int high = 0;
		for (int i = offset; i < offset + count; i++)
		{
			low = (ushort)(data[i] + low);
			high = (ushort)(high + low);
		}
		return (uint)((high << 28) | low);
	}

	public string GetDownloadedArchiveFormat()
	{
		// The two positional placeholders are joined by an underscore in the output, for example
		// "A_B" for arguments A and B.
		return "Downloaded patch archive {0}_{1}.";
	}

	public uint Mix6To22(uint value, byte subtrahend, byte addend, int factor)
	{
		ushort high = (ushort)((value >> 6) & 0xBAu);
		ushort low = (ushort)(value & 0x86u);
		low = (ushort)(low - subtrahend + addend);
		// The shift of 22 keeps the low 10 bits of the 16-bit result in bits 22 to 31. This
		// variant subtracts 1 before the cast.
		return (uint)(ushort)(high - factor * subtrahend + low - 1) << 22 | low;
	}
}
