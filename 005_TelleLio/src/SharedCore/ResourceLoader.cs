using System.IO;
using System.Linq;
using System.Reflection;

namespace SharedCore
{
    /// <summary>
    /// Reads files embedded in an assembly by the end of their resource name, e.g. "Lannenix.xml"
    /// or "Icons.form_complete.png".
    /// </summary>
    public static class ResourceLoader
    {
        public static byte[] GetEmbeddedResourceBytes(Assembly pAssembly, string pResourceFileName)
        {
            using (var stream = GetEmbeddedResourceStream(pAssembly, pResourceFileName))
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return memory.ToArray();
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
            var name = pAssembly.GetManifestResourceNames().Single(x => x.EndsWith(pResourceFileName));
            return pAssembly.GetManifestResourceStream(name);
        }
    }
}
