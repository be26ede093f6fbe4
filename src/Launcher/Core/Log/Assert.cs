using System;

namespace Launcher.Core.Log
{
    /// <summary>
    /// Throws with the given message when a condition the caller relies on does not hold.
    /// </summary>
    public static class Assert
    {
        public static void IsNotNull(object value, string message)
        {
            if (value == null)
            {
                throw new InvalidOperationException(message);
            }
        }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException(message);
            }
        }
    }
}
