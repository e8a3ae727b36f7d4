using System.IO;
using System.Linq;
using System.Reflection;

namespace SharedCore
{
    /// <summary>
    /// Reads files embedded in an assembly by the end of their resource name, e.g. "Lannenix.xml"
    /// or "Icons.form_complete.png"; null when the assembly has no such file.
    /// </summary>
    public static class ResourceLoader
    {
        public static byte[] GetEmbeddedResourceBytes(Assembly pAssembly, string pResourceFileName)
        {
            using (var stream = GetEmbeddedResourceStream(pAssembly, pResourceFileName))
            {
                if (stream == null) return null;
                using (var memory = new MemoryStream())
                {
                    stream.CopyTo(memory);
                    return memory.ToArray();
                }
            }
        }

        public static string GetEmbeddedResourceString(Assembly pAssembly, string pResourceFileName)
        {
            using (var reader = new StreamReader(GetEmbeddedResourceStream(pAssembly, pResourceFileName)))
            {
                return reader.ReadToEnd();
            }
        }

        private static Stream GetEmbeddedResourceStream(Assembly pAssembly, string pResourceFileName)
        {
            var name = pAssembly.GetManifestResourceNames().SingleOrDefault(x => x.EndsWith(pResourceFileName));
            return name == null ? null : pAssembly.GetManifestResourceStream(name);
        }
    }
}
