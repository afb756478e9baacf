/*
 * Converts objects to and from UTF-8 XML bytes with XmlSerializer; ScoreManager uses these before
 * encryption and after decryption.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Assets.Scripts.Utilities
{
	public static class XmlSerializationHelper
	{
		public static byte[] Serialize<T>(T obj)
		{
			var serializer = new XmlSerializer(typeof(T));

			try
			{
				using (var memoryStream = new MemoryStream())
				{
					using (var xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings { Encoding = System.Text.Encoding.UTF8 }))
					{
						serializer.Serialize(xmlWriter, obj);
						// Flushing before ToArray pushes the writer's buffered output into the
						// stream. Because Encoding.UTF8 carries a preamble, the bytes start with a
						// byte-order mark and an XML declaration.
						xmlWriter.Flush();

						memoryStream.Flush();
						return memoryStream.ToArray();
					}
				}
			}
			catch (Exception)
			{
				throw;
			}
		}

		public static T Deserialize<T>(byte[] data)
		{
			using (var stream = new MemoryStream(data))
			{
				using (var xmlReader = XmlReader.Create(stream))
				{
					var serializer = new XmlSerializer(typeof(T));
					// Throws on XML that does not match T; ScoreManager catches this and reports
					// null.
					return (T)serializer.Deserialize(xmlReader);
				}
			}
		}
	}
}
