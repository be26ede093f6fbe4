/*
 * Parses, prints and compares three-part numeric versions with value equality.
 */
using System;
using System.Globalization;

namespace Launcher.Core.Versioning
{
    /// <summary>
    /// A "major.minor.patch" version; missing trailing parts read as 0.
    /// </summary>
    [Serializable]
    public class Version : IVersion
    {
        public int Major;
        public int Minor;
        public int Patch;

        /// <summary>
        /// Throws a FormatException for text that is not one to three dot-separated non-negative
        /// integers.
        /// </summary>
        public Version(string version)
        {
            string[] parts = version.Trim().Split('.');
            if (parts.Length > 3)
            {
                throw new FormatException("Invalid version: " + version);
            }

            int[] numbers = new int[3];
            for (int i = 0; i < parts.Length; i++)
            {
                // NumberStyles.None accepts digits only, so "1.-2", "1. 2", "1..2" and an empty
                // string all throw, as does a part above int.MaxValue; null input throws at Trim.
                if (!int.TryParse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture, out numbers[i]))
                {
                    throw new FormatException("Invalid version: " + version);
                }
            }

            Major = numbers[0];
            Minor = numbers[1];
            Patch = numbers[2];
        }

        public override string ToString()
        {
            // The output always has three parts: "1.2" prints as "1.2.0".
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", Major, Minor, Patch);
        }

        public override bool Equals(object obj)
        {
            Version other = obj as Version;
            // Only Equals is overridden, so == on two Version variables still compares references.
            return other != null && other.Major == Major && other.Minor == Minor && other.Patch == Patch;
        }

        public override int GetHashCode()
        {
            // The fields are public and mutable, so changing one after the instance is used as a
            // dictionary key breaks lookup.
            return (Major * 397 ^ Minor) * 397 ^ Patch;
        }
    }
}
