using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ALTENOR.Data
{
	/// <summary>
	/// Helpers for classes that write their own XML and schema (IXmlSerializable with an
	/// XmlSchemaProvider) in the <see cref="AltenorXml.Namespace"/> namespace.
	/// </summary>
	public static class XmlUtil
	{
		/// <summary>
		/// The namespace of the XmlSerializer's own Guid type.
		/// </summary>
		private const string SerializationTypesNamespace = "http://microsoft.com/wsdl/types/";

		private static readonly XmlSerializerNamespaces namespaces =
			new XmlSerializerNamespaces(new[] { new XmlQualifiedName(string.Empty, AltenorXml.Namespace) });

		/// <summary>
		/// Declares the model namespace as the default, so nested objects are written without
		/// prefixes and without the xsi and xsd declarations.
		/// </summary>
		public static XmlSerializerNamespaces Namespaces
		{
			get { return namespaces; }
		}

		/// <summary>
		/// Creates a serializer for a type whose root element has the given name and namespace.
		/// </summary>
		public static XmlSerializer CreateSerializer(Type type, string elementName, string ns)
		{
			XmlRootAttribute root = new XmlRootAttribute(elementName);
			root.Namespace = ns;
			return new XmlSerializer(type, root);
		}

		/// <summary>
		/// Gets the schema of the model namespace from the exported schemas, adding an empty one if
		/// nothing was exported into it.
		/// </summary>
		public static XmlSchema GetMdbSchema(XmlSchemas schemas)
		{
			XmlSchema schema = schemas[AltenorXml.Namespace];
			if (schema == null)
			{
				schema = new XmlSchema();
				schema.TargetNamespace = AltenorXml.Namespace;
				schema.ElementFormDefault = XmlSchemaForm.Qualified;
				schemas.Add(schema);
			}
			return schema;
		}

		public static XmlSchemaElement CreateSchemaElementForGuid(string name)
		{
			return CreateSchemaElement(name, new XmlQualifiedName("guid", SerializationTypesNamespace));
		}

		public static XmlSchemaElement CreateSchemaElementForDouble(string name)
		{
			return CreateSchemaElement(name, new XmlQualifiedName("double", XmlSchema.Namespace));
		}

		public static XmlSchemaElement CreateSchemaElementForBool(string name)
		{
			return CreateSchemaElement(name, new XmlQualifiedName("boolean", XmlSchema.Namespace));
		}

		/// <summary>
		/// Creates an element of a type in the model namespace.
		/// </summary>
		public static XmlSchemaElement CreateSchemaElement(string name, string xsdTypeName)
		{
			return CreateSchemaElement(name, new XmlQualifiedName(xsdTypeName, AltenorXml.Namespace));
		}

		/// <summary>
		/// Adds the exported schemas to the schema set, and imports into <paramref name="schema"/>
		/// every other namespace among them, so the types it refers to resolve.
		/// </summary>
		public static void AddSchemaDependencies(XmlSchemaSet schemaSet, XmlSchemas schemas, XmlSchema schema)
		{
			foreach (XmlSchema dependency in schemas)
			{
				if (dependency != schema && dependency.TargetNamespace != schema.TargetNamespace && !IsImported(schema, dependency.TargetNamespace))
				{
					XmlSchemaImport import = new XmlSchemaImport();
					import.Namespace = dependency.TargetNamespace;
					schema.Includes.Add(import);
				}
			}
			foreach (XmlSchema dependency in schemas)
			{
				if (!schemaSet.Contains(dependency))
				{
					schemaSet.Add(dependency);
				}
			}
		}

		/// <summary>
		/// Elements may be left out when reading, so they are optional in the schema.
		/// </summary>
		private static XmlSchemaElement CreateSchemaElement(string name, XmlQualifiedName schemaTypeName)
		{
			XmlSchemaElement element = new XmlSchemaElement();
			element.Name = name;
			element.SchemaTypeName = schemaTypeName;
			element.MinOccurs = 0;
			return element;
		}

		private static bool IsImported(XmlSchema schema, string ns)
		{
			foreach (XmlSchemaObject include in schema.Includes)
			{
				XmlSchemaImport import = include as XmlSchemaImport;
				if (import != null && import.Namespace == ns)
				{
					return true;
				}
			}
			return false;
		}
	}
}
