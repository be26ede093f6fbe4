using System;

namespace Launcher.Core
{
    /// <summary>
    /// What a compare of an installed file with its definition entry found. Mismatches are
    /// combined as flags.
    /// </summary>
    [Flags]
    public enum FileState
    {
        None = 0,
        UpToDate = 1,
        Missing = 2,
        SizeMismatch = 4,
        DateMismatch = 8,
        AttributesMismatch = 16
    }
}
