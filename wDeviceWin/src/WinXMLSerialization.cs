/*
 * Serializes objects to indented XML bytes with XmlSerializer, optionally Deflate-compressed, and
 * reverses that. The decompress flag when reading must match the compress flag used when writing,
 * since Deflate output is not XML. XMLCloneObject chains both steps uncompressed to build a copy,
 * and InitWindows installs this class as OSImpl.XMLSerialization.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;
using wDevicePortable.PlattformImplementations;

namespace wDeviceWin
{
    class WinXMLSerialization : IXmlSerialization
    {
        public byte[] XMLSerialize(bool compress, object obj)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            using (XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, null))
            {
                xmlTextWriter.Formatting = Formatting.Indented;

                // Serialize
                XmlSerializer serializer = new XmlSerializer(obj.GetType());
                serializer.Serialize(xmlTextWriter, obj);
                // Close flushes the writer's buffered output into memoryStream before ToArray
                // reads it; ToArray still works on the closed MemoryStream.
                xmlTextWriter.Close();
                var resource = memoryStream.ToArray();
                if (compress)
                {
                    resource = Compress(resource);
                }
                return resource;
            }
        }

        public T XMLDeSerialize<T>(bool decompress, byte[] data) where T : class
        {
            return (T)XMLDeSerialize(decompress, data, typeof(T));
        }

        public Object XMLDeSerialize(bool decompress, byte[] data, Type t)
        {
            if (decompress)
            {
                data = Decompress(data);
            }
            using (MemoryStream ms = new MemoryStream(data))
            using (XmlTextReader xmlTextReader = new XmlTextReader(ms))
            {
                XmlSerializer serializer = new XmlSerializer(t);
                return serializer.Deserialize(xmlTextReader);
            }
        }

        public byte[] Compress(byte[] data)
        {
            using (MemoryStream compressedData = new MemoryStream())
            using (MemoryStream memoryStreamDataToCompress = new MemoryStream(data))
            using (DeflateStream compressionStream = new DeflateStream(compressedData, CompressionMode.Compress))
            {
                memoryStreamDataToCompress.CopyTo(compressionStream);
                // The Deflate stream writes its final block only when closed, so it must close
                // before compressedData is read.
                compressionStream.Close();

                return compressedData.ToArray();
            }
        }

        public byte[] Decompress(byte[] data)
        {
            using (MemoryStream decompressedData = new MemoryStream())
            using (MemoryStream memoryStreamToDecompress = new MemoryStream(data))
            using (DeflateStream decompressStream = new DeflateStream(memoryStreamToDecompress, CompressionMode.Decompress))
            {
                decompressStream.CopyTo(decompressedData);
                decompressStream.Close();

                return decompressedData.ToArray();
            }
        }

        public T XMLCloneObject<T>(T src) where T : class
        {
            // A null source returns null without serializing. Deserializing as src.GetType()
            // rather than T keeps a derived runtime type; only members that XmlSerializer handles,
            // namely public read/write properties and fields, are copied.
            if (src == null) return default(T);

            // Create byte buffer for serialisation of source
            byte[] serializedBuffer = XMLSerialize(false, src);

            // Create the target and copy by deserialisation, as the runtime type that was serialised
            return (T)this.XMLDeSerialize(false, serializedBuffer, src.GetType());
        }
    }
}
