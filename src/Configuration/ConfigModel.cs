/*
 * Base for XML-backed settings classes. T is the concrete class, so each class gets one
 * serializer, built in the static constructor. Reading deserializes the XML, optionally checks
 * required fields, and then runs the subclass's Validate hook. Writing first sets every *Specified
 * property to true so all values are emitted, and it leaves out the XML declaration and namespace
 * attributes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Jaltedex.CTDS.Exceptions;
using Jaltedex.CTDS.Support;

namespace Jaltedex.CTDS.Configuration
{
	public abstract class ConfigModel<T> where T : ConfigModel<T>
	{
		private const string Specified = "Specified";
		protected static XmlSerializer Serializer;
		private static readonly XmlWriterSettings WriterSettings;
		public static XmlSerializerNamespaces EmptyXmlNamespace;

		static ConfigModel()
		{
			Serializer = new XmlSerializer(typeof(T));
			WriterSettings = new XmlWriterSettings { OmitXmlDeclaration = true };
			EmptyXmlNamespace = new XmlSerializerNamespaces();
			// An empty prefix mapped to an empty namespace stops the serializer from adding xsi
			// and xsd declarations to the root.
			EmptyXmlNamespace.Add("", "");
		}

		public static T FromXml(string input, bool validateRequiredFields = true)
		{
			using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(input)))
			{
				return FromXml(stream, validateRequiredFields);
			}
		}

		public static T FromXml(Stream input, bool validateRequiredFields = true)
		{
			T config = (T) Serializer.Deserialize(input);
			if (validateRequiredFields)
			{
				ValidateRequiredFields(config);
			}

			config.Validate();

			return config;
		}

		protected virtual void Validate()
		{}

		public static T FromXmlFile(string file, bool validateRequiredFields = true)
		{
			if (!File.Exists(file))
			{
				return null;
			}

			// Any failure while opening, parsing or validating, including a missing required
			// field, returns null, the same as a missing file.
			try
			{
				using (Stream input = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					return FromXml(input, validateRequiredFields);
				}
			}
			catch
			{
				return null;
			}
		}

		public void ToXmlFile(string file)
		{
			using (Stream output = File.Open(file, FileMode.Create))
			{
				ToXml(output);
			}
		}

		/// <summary>
		/// A property is required when the type also has a property with its name plus "Specified".
		/// A false flag, a blank string or an empty list throws "requiredfield" with the property
		/// name. Nested objects and list items are checked the same way.
		/// </summary>
		private static void ValidateRequiredFields(object obj)
		{
			Type type = obj.GetType();
			if (type.IsSystem())
			{
				return;
			}

			var properties = type.GetPropertiesRecursive();
			foreach (var property in properties.NotXmlIgnored())
			{
				PropertyInfo specified = type.GetProperty(property.Name + Specified);
				if (specified != null)
				{
					bool isPresent = (bool)specified.GetValue(obj, null);

					if (!isPresent)
					{
						throw new CTDSException("requiredfield", property.Name);
					}

					object value = property.GetValue(obj, null);
					if (value is string)
					{
						if (((string)value).Trim().Length == 0)
						{
							throw new CTDSException("requiredfield", property.Name);
						}
					}
					else
					{
						IList items = value as IList;
						if (items != null)
						{
							if (items.Count == 0)
							{
								throw new CTDSException("requiredfield", property.Name);
							}

							foreach (object item in items)
							{
								ValidateRequiredFields(item);
							}
						}
						else
						{
							ValidateRequiredFields(value);
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets every property whose name ends in "Specified" to true, and walks into other
		/// property values and list items. The walk stops at null values and at types for which
		/// IsSystem holds.
		/// </summary>
		private static void SpecifyProperties(object obj)
		{
			if (obj == null)
			{
				return;
			}
			Type type = obj.GetType();
			if (type.IsSystem())
			{
				return;
			}
			foreach (PropertyInfo property in type.GetProperties())
			{
				if (property.Name.EndsWith(Specified))
				{
					property.SetValue(obj, true, null);
				}
				else
				{
					object value = property.GetValue(obj, null);
					if (value is IList)
					{
						foreach (object item in (IList)value)
						{
							SpecifyProperties(item);
						}
					}
					else
					{
						SpecifyProperties(value);
					}
				}
			}
		}

		public void ToXml(Stream output)
		{
			SpecifyProperties(this);
			using (XmlWriter writer = XmlWriter.Create(output, WriterSettings))
			{
				Serializer.Serialize(writer, this, EmptyXmlNamespace);
			}
		}
	}
}
