// Stand-in for the maker's Lornevia.CommonAndInterfaces object instantiator (the real library is not available).
using System;
using System.IO;
using System.Reflection;

namespace Lornevia.CommonAndInterfaces.Utility
{
    public static class Instantiator
    {
        /// <summary>
        /// Creates the named type from the named assembly file with its parameterless
        /// constructor; null when the object is not a T.
        /// </summary>
        public static T CreateInstance<T>(string assemblyFile, string typeName) where T : class
        {
            return Activator.CreateInstance(LoadType(assemblyFile, typeName)) as T;
        }

        internal static Type LoadType(string assemblyFile, string typeName)
        {
            // Paths are written with '\'; this also finds the file where the separator is '/'.
            var path = assemblyFile.Replace('\\', Path.DirectorySeparatorChar);
            return Assembly.LoadFrom(path).GetType(typeName, true);
        }
    }
}
