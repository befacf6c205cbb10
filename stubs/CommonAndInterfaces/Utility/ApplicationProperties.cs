// Stand-in for the maker's Lornevia.CommonAndInterfaces application properties (the real library is not available).
using System;
using System.IO;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public static class ApplicationProperties
    {
        /// <summary>
        /// The application root, whose bin folder holds the program.
        /// </summary>
        public static string ApplicationRootPath { get; } =
            Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
    }
}
