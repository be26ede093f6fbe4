/// <summary>
/// Holds a start and end offset as mutable longs; the constructor does not check their order.
/// </summary>
internal struct ByteRange{public long Start;public long End;public ByteRange(long start,long end){Start=start;End=end;}}
