/*
 * Base class that lets derived types write themselves to XML files or strings with XmlSerializer,
 * and read instances back from files, strings, streams or embedded resources. Each read goes
 * through a reader that ignores DTDs and has no resolver for external entities. When the
 * serializer wraps an XmlException, the inner exception is rethrown so callers see the parse error
 * directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace Torritix.CommonFramework.Utilities.XML {
    public abstract class XmlSerialized {

        public void SaveToFile(string path) {
            // GetType returns the runtime derived type, so the derived class's public members are
            // serialized rather than only this base class's.
            XmlSerializer serializer = new XmlSerializer(GetType());
            // File.Create overwrites any existing file at path.
            using (FileStream stream = File.Create(path)) {
                serializer.Serialize(stream, this);
                stream.Flush();
                stream.Close();
            }
        }

        public string ToXml() {
            string results = string.Empty;
            XmlSerializer serializer = new XmlSerializer(GetType());

            using (MemoryStream stream = new MemoryStream())
            using (StreamReader reader = new StreamReader(stream)) {
                serializer.Serialize(stream, this);
                stream.Flush();

                // The stream must be rewound to the start; otherwise ReadToEnd would return
                // nothing.
                stream.Position = 0;
                results = reader.ReadToEnd();
                reader.Close();
                stream.Close();
            }

            return results;
        }

        public static T LoadFromFile<T>(string path) where T : XmlSerialized {
            using (FileStream stream = File.OpenRead(path)) {
                return FromStream<T>(stream);
            }
        }

        public static T FromXml<T>(string data) where T : XmlSerialized {
            var serializer = new XmlSerializer(typeof(T));

            // The string is written into an in-memory stream and rewound, so it passes through the
            // same DTD-ignoring reader as file input.
            using (StreamWriter writer = new StreamWriter(new MemoryStream())) {
                writer.Write(data);
                writer.Flush();
                writer.BaseStream.Position = 0;

                try {
                    return serializer.Deserialize(CreateSafeReader(writer.BaseStream)) as T;
                } catch (Exception e) {
                    // Deserialize reports malformed XML as an InvalidOperationException that wraps
                    // the XmlException, and rethrowing the inner exception exposes the parse error
                    // to the caller.
                    if (e.InnerException is XmlException) {
                        throw e.InnerException;
                    }

                    throw;
                }
            }
        }

        public static T FromStream<T>(Stream stream) where T : XmlSerialized {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            try {
                return serializer.Deserialize(CreateSafeReader(stream)) as T;
            } catch (Exception e) {
                if (e.InnerException is XmlException) {
                    throw e.InnerException;
                }

                throw;
            }
        }

        public static T FromEmbeddedResource<T>(String name, Assembly assembly = null) where T : XmlSerialized {
            using (Stream stream = GetEmbeddedResource(name, assembly)) {
                return FromStream<T>(stream);
            }
        }

        static Stream GetEmbeddedResource(String name, Assembly assembly = null) {
            // When no assembly is given, the entry assembly is searched, and the name must match a
            // manifest resource name exactly.
            if (assembly == null) assembly = Assembly.GetEntryAssembly();
            var resourceNames = new List<string>(assembly.GetManifestResourceNames());

            if (resourceNames.Contains(name)) {
                return assembly.GetManifestResourceStream(name);
            } else {
                throw new FileNotFoundException("Embedded resource file not found in assembly: " + assembly.FullName, name);
            }

        }

        static XmlReader CreateSafeReader(Stream stream) {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            return XmlReader.Create(stream, settings);
        }
    }
}
