/*
 * An Exception that only passes its message to its base class.
 */
using System;

namespace CalviTor.Patch.Launcher
{
    internal sealed class CorruptFileFormatException : Exception
    {
        public CorruptFileFormatException ( string message ) : base ( message )
        {
        }
    }
}
