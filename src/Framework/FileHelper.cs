using System;
using System.IO;
using System.Reflection;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Reads text from an assembly's embedded resources and from files.
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// The text of the embedded resource; throws where the assembly has no such resource.
        /// </summary>
        public static string ReadFromResource(string assemblyName, string resourceName)
        {
            Logger.Debug(String.Format("FileHelper.ReadFromResource({0}, {1})", assemblyName, resourceName));

            Assembly assembly = Assembly.Load(assemblyName);
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                if (stream == null)
                {
                    throw new FileNotFoundException(String.Format("Resource \"{0}\" not found in {1}", resourceName, assemblyName), resourceName);
                }

                using (StreamReader reader = new StreamReader(stream))
                {
                    string text = reader.ReadToEnd();
                    Logger.Debug(String.Format("Completed: FileHelper.ReadFromResource({0}, {1})", assemblyName, resourceName));
                    return text;
                }
            }
        }

        /// <summary>
        /// The text of the file.
        /// </summary>
        public static string ReadFromFile(string path)
        {
            Logger.Debug(String.Format("FileHelper.ReadFromFile({0})", path));
            return File.ReadAllText(path);
        }
    }
}
