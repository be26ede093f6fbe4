/*
 * Builds a delta of an input stream against a chunk signature. It hashes the whole input, writes
 * that as metadata, then indexes the chunks by weak checksum. It slides a window across the input
 * one buffer at a time, writing a copy command when a window's weak and strong hashes both match a
 * chunk, and a data command for the unmatched bytes before it. The lookup stores the first index
 * of each weak checksum, so chunks must be sorted before it is built. Progress goes to a
 * replaceable reporter, which starts as a do-nothing one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalviTor.Patch.Launcher;

internal sealed partial class DeltaBuilder
{
	/// <summary>
	/// Default reporter, so progress calls work before SetProgressReporter is ever called.
	/// </summary>
	private IProgressReporter progressReporter = new NullProgressReporter();

	/// <summary>
	/// Sorts the chunks by weak checksum, then by offset, so chunks with equal weak checksums sit
	/// next to each other.
	/// </summary>
	private List<ChunkSignature> OrderByRollingChecksum(List<ChunkSignature> chunks)
	{
		List<ChunkSignature> ordered = new List<ChunkSignature>(chunks);
		// Breaking ties on offset gives a fixed order, and chunks with the same weak checksum end
		// up adjacent, which the candidate scan in BuildDelta depends on.
		ordered.Sort((a, b) => a.RollingChecksum != b.RollingChecksum ? a.RollingChecksum.CompareTo(b.RollingChecksum) : a.StartOffset.CompareTo(b.StartOffset));
		return ordered;
	}

	public void BuildDelta(Stream input, ISignatureReader signatureSource, IDeltaWriter deltaWriter)
	{
		int bufferSize = 4194304;
		Signature signature = signatureSource.ReadSignature();
		List<ChunkSignature> chunks = signature.Chunks;
		byte[] inputHash = signature.HashAlgorithm.ComputeHash(input);
		// Hashing the stream reads it to the end, so the scan below must start again from position
		// zero.
		input.Seek(0L, SeekOrigin.Begin);
		deltaWriter.WriteMetadata(signature.HashAlgorithm, inputHash);
		// Must run before CreateChunkLookup, because the lookup records the first index of each
		// checksum in this sorted list.
		chunks = OrderByRollingChecksum(chunks);
		int minBlockLength, maxBlockLength;
		Dictionary<uint, int> chunkLookup = CreateChunkLookup(chunks, out maxBlockLength, out minBlockLength);
		byte[] buffer = new byte[bufferSize];
		long lastMatchEnd = 0L;
		long totalLength = input.Length;
		this.GetProgressReporter().ReportProgress("Adler32", 0L, totalLength);
		while (true)
		{
			long blockStart = input.Position;
			int bytesRead = input.Read(buffer, 0, buffer.Length);
			if (bytesRead < 0)
			{
				break;
			}
			PatchChecksumBase rollingChecksum = signature.RollingChecksumAlgorithm;
			uint weakHash = 0u;
			int blockLength = maxBlockLength;
			// A window can start anywhere that still leaves minBlockLength bytes. For example, 10
			// bytes read with a minimum of 4 gives offsets 0 through 6.
			for (int offset = 0; offset < bytesRead - minBlockLength + 1; offset++)
			{
				long position = blockStart + offset;
				int remaining = bytesRead - offset;
				// Near the buffer's end the window shrinks to the shortest chunk length. It stays
				// shrunk until the next buffer resets it at the top of the loop.
				if (remaining < maxBlockLength)
				{
					blockLength = minBlockLength;
				}
				// The checksum is fully recomputed at the first offset and for every shrunk
				// window. Otherwise it is rolled forward from the byte leaving the window and the
				// byte entering it.
				if (offset == 0 || remaining < maxBlockLength)
				{
					weakHash = rollingChecksum.Checksum16Alt(buffer, offset, blockLength);
				}
				else
				{
					byte removedByte = buffer[offset - 1];
					byte addedByte = buffer[offset + blockLength - 1];
					weakHash = rollingChecksum.Mix16To16(weakHash, removedByte, addedByte, blockLength);
				}
				this.GetProgressReporter().ReportProgress("]. Found [", position, totalLength);
				// The first test reduces to position >= lastMatchEnd, so windows that overlap
				// bytes already covered by a copy are skipped.
				if (position - (lastMatchEnd - blockLength) >= blockLength && chunkLookup.ContainsKey(weakHash))
				{
					// Walks the run of chunks that share this weak checksum, confirming each one
					// by strong hash. The first confirmed chunk wins.
					for (int index = chunkLookup[weakHash]; index < chunks.Count && chunks[index].RollingChecksum == weakHash; index++)
					{
						ChunkSignature chunk = chunks[index];
						if (BinaryComparer.CompareArray(signature.HashAlgorithm.ComputeHash(buffer, offset, blockLength), chunks[index].Hash))
						{
							// Moves position to the window's end. For example, with lastMatchEnd
							// 100 and a 16-byte window at 130, position becomes 146 and
							// unmatchedLength is 46, so 30 data bytes from offset 100 are written
							// first.
							position += blockLength;
							long unmatchedLength = position - lastMatchEnd;
							if (unmatchedLength > blockLength)
							{
								deltaWriter.WriteDataCommand(input, lastMatchEnd, unmatchedLength - blockLength);
							}
							deltaWriter.WriteCopyCommand(new ByteRange(chunk.StartOffset, chunk.StartOffset + chunk.Length));
							lastMatchEnd = position;
							break;
						}
					}
				}
			}
			// A short read means the stream has ended, so no further buffer is needed.
			if (bytesRead < buffer.Length)
			{
				break;
			}
			// Steps back by the longest chunk length, so windows that only fitted in shrunk form
			// at this buffer's tail are scanned again at full length. For example, after a 4 MiB
			// read with a 2048-byte maximum, the next read starts 2048 bytes before the end of
			// this one.
			input.Position = input.Position - maxBlockLength;
		}
		// Bytes after the last match, or the whole input if nothing matched, go out as one data
		// command.
		if (input.Length != lastMatchEnd)
		{
			deltaWriter.WriteDataCommand(input, lastMatchEnd, input.Length - lastMatchEnd);
		}
		// Called once, after every command has been written.
		deltaWriter.Finish();
	}

	/// <summary>
	/// Same scan as <see cref="BuildDelta"/>, building its lookup with
	/// <see cref="CreateChunkLookup2"/>.
	/// </summary>
	public void BuildDelta2(Stream input, ISignatureReader signatureSource, IDeltaWriter deltaWriter)
	{
		int bufferSize = 4194304;
		Signature signature = signatureSource.ReadSignature();
		List<ChunkSignature> chunks = signature.Chunks;
		byte[] inputHash = signature.HashAlgorithm.ComputeHash(input);
		input.Seek(0L, SeekOrigin.Begin);
		deltaWriter.WriteMetadata(signature.HashAlgorithm, inputHash);
		chunks = OrderByRollingChecksum(chunks);
		int minBlockLength, maxBlockLength;
		Dictionary<uint, int> chunkLookup = CreateChunkLookup2(chunks, out maxBlockLength, out minBlockLength);
		byte[] buffer = new byte[bufferSize];
		long lastMatchEnd = 0L;
		long totalLength = input.Length;
		this.GetProgressReporter().ReportProgress("No updater definition found on remote server. The Launcher update will be skipped. Problem reference: ", 1L, totalLength);
		while (true)
		{
			long blockStart = input.Position;
			int bytesRead = input.Read(buffer, 0, buffer.Length);
			if (bytesRead < 0)
			{
				break;
			}
			PatchChecksumBase rollingChecksum = signature.RollingChecksumAlgorithm;
			// This starting value is overwritten at offset zero before it is ever used.
			uint weakHash = 1u;
			int blockLength = maxBlockLength;
			for (int offset = 0; offset < bytesRead - minBlockLength + 1; offset++)
			{
				long position = blockStart + offset;
				int remaining = bytesRead - offset;
				if (remaining < maxBlockLength)
				{
					blockLength = minBlockLength;
				}
				if (offset == 0 || remaining < maxBlockLength)
				{
					weakHash = rollingChecksum.Checksum16Alt(buffer, offset, blockLength);
				}
				else
				{
					byte removedByte = buffer[offset - 1];
					byte addedByte = buffer[offset + blockLength - 1];
					weakHash = rollingChecksum.Mix16To16(weakHash, removedByte, addedByte, blockLength);
				}
				this.GetProgressReporter().ReportProgress("Cannot download the updater safe mode INDEX. Falling back on normal self-update process.", position, totalLength);
				if (position - (lastMatchEnd - blockLength) >= blockLength && chunkLookup.ContainsKey(weakHash))
				{
					for (int index = chunkLookup[weakHash]; index < chunks.Count && chunks[index].RollingChecksum == weakHash; index++)
					{
						ChunkSignature chunk = chunks[index];
						if (BinaryComparer.CompareArray(signature.HashAlgorithm.ComputeHash(buffer, offset, blockLength), chunks[index].Hash))
						{
							position += blockLength;
							long unmatchedLength = position - lastMatchEnd;
							if (unmatchedLength > blockLength)
							{
								deltaWriter.WriteDataCommand(input, lastMatchEnd, unmatchedLength - blockLength);
							}
							deltaWriter.WriteCopyCommand(new ByteRange(chunk.StartOffset, chunk.StartOffset + chunk.Length));
							lastMatchEnd = position;
							break;
						}
					}
				}
			}
			if (bytesRead < buffer.Length)
			{
				break;
			}
			input.Position = input.Position - maxBlockLength;
		}
		if (input.Length != lastMatchEnd)
		{
			deltaWriter.WriteDataCommand(input, lastMatchEnd, input.Length - lastMatchEnd);
		}
		deltaWriter.Finish();
	}

	public IProgressReporter GetProgressReporter()
	{
		return this.progressReporter;
	}

	/// <summary>
	/// Replaces the reporter for every later progress call, including those made during a build.
	/// </summary>
	public void SetProgressReporter(IProgressReporter reporter)
	{
		this.progressReporter = reporter;
	}

	/// <summary>
	/// Makes one pass that tracks the longest and shortest chunk lengths and the first index of
	/// each weak checksum. An empty list returns 1 and int.MaxValue as the lengths.
	/// </summary>
	private Dictionary<uint, int> CreateChunkLookup2(IList<ChunkSignature> chunks, out int maxLength, out int minLength)
	{
		this.GetProgressReporter().ReportProgress("TPVirtual", 1L, chunks.Count);
		maxLength = 1;
		minLength = int.MaxValue;
		Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
		for (int i = 0; i < chunks.Count; i++)
		{
			ChunkSignature chunk = chunks[i];
			if (chunk.Length > maxLength)
			{
				maxLength = chunk.Length;
			}
			if (chunk.Length < minLength)
			{
				minLength = chunk.Length;
			}
			if (!dictionary.ContainsKey(chunk.RollingChecksum))
			{
				dictionary[chunk.RollingChecksum] = i;
			}
			this.GetProgressReporter().ReportProgress("IsUpdateAvailable", i, chunks.Count);
		}
		return dictionary;
	}

	/// <summary>
	/// Same lookup build as <see cref="CreateChunkLookup2"/>, with the longest length starting at zero.
	/// </summary>
	private Dictionary<uint, int> CreateChunkLookup(IList<ChunkSignature> chunks, out int maxLength, out int minLength)
	{
		this.GetProgressReporter().ReportProgress("PatcherUpdaterSafeMode => {0}\n", 1L, chunks.Count);
		// Starting at zero means an empty list returns 0 as the longest length and int.MaxValue as
		// the shortest.
		maxLength = 0;
		minLength = int.MaxValue;
		Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
		for (int i = 0; i < chunks.Count; i++)
		{
			ChunkSignature chunk = chunks[i];
			if (chunk.Length > maxLength)
			{
				maxLength = chunk.Length;
			}
			if (chunk.Length < minLength)
			{
				minLength = chunk.Length;
			}
			// Only the first index is kept, which in a sorted list is the start of that checksum's
			// run.
			if (!dictionary.ContainsKey(chunk.RollingChecksum))
			{
				dictionary[chunk.RollingChecksum] = i;
			}
			this.GetProgressReporter().ReportProgress("Adler32", i, chunks.Count);
		}
		return dictionary;
	}

	/// <summary>
	/// Builds the same lookup as CreateChunkLookup. The two differ only in the labels they pass to
	/// the reporter.
	/// </summary>
	private Dictionary<uint, int> CreateChunkLookup3(IList<ChunkSignature> chunks, out int maxLength, out int minLength)
	{
		this.GetProgressReporter().ReportProgress("The URL parameter for this WebRequest is empty!", 1L, chunks.Count);
		maxLength = 0;
		minLength = int.MaxValue;
		Dictionary<uint, int> dictionary = new Dictionary<uint, int>();
		for (int i = 0; i < chunks.Count; i++)
		{
			ChunkSignature chunk = chunks[i];
			if (chunk.Length > maxLength)
			{
				maxLength = chunk.Length;
			}
			if (chunk.Length < minLength)
			{
				minLength = chunk.Length;
			}
			if (!dictionary.ContainsKey(chunk.RollingChecksum))
			{
				dictionary[chunk.RollingChecksum] = i;
			}
			this.GetProgressReporter().ReportProgress("", i, chunks.Count);
		}
		return dictionary;
	}

	/// <summary>
	/// Does the same as SetProgressReporter and replaces the shared reporter field.
	/// </summary>
	public void SetProgressReporter2(IProgressReporter reporter)
	{
		this.progressReporter = reporter;
	}
}
