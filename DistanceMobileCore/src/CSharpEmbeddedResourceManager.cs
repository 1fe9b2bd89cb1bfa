/*
 * Reads an embedded text resource of the executing assembly, found by the end of its manifest
 * name, and returns its whole content as a string.
 */
namespace DistanceMobileCore
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    public static class CSharpEmbeddedResourceManager
    {
        public static string ReadStringResource(string name)
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Single throws if no manifest name, or more than one, ends with name, so the suffix
            // must be unique among the assembly's resources.
            var resourceName = assembly.GetManifestResourceNames().Single(str => str.EndsWith(name));

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
