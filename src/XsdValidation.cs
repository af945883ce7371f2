/*
 * Checks an XML file against an XSD schema once, in the constructor, and keeps the outcome for
 * Result to read. Validation passes only when both paths are non-empty and exist, the whole
 * document reads without an exception, and no validation event reaches the handler.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace VCUtility
{
	public class XsdValidation
	{
		//
		// member variables
		//
		bool m_success = false;

		//
		// public member functions
		//
		public bool Result
		{
			get
			{
				return m_success;
			}
		}

		//
		// constructor
		//
		public XsdValidation(string xmlFile, string xsdFile)
		{
			// Validation runs only here, so Result stays the same for the object's lifetime.
			XMLReaderValidate(xmlFile, xsdFile);
		}

		//
		// validation
		//
		void XMLReaderValidate(string xmlFile, string xsdFile)
		{
            m_success = false;
            XmlReader reader = null;

            if (!string.IsNullOrEmpty(xmlFile) && !string.IsNullOrEmpty(xsdFile) && File.Exists(xmlFile) && File.Exists(xsdFile))
            {
                try
                {
                    // Starts true so that the handler, which can only clear it, marks any
                    // validation event as a failure.
                    m_success = true;

                    XmlSchemaSet schemaS = new XmlSchemaSet();
                    // A null target namespace takes the namespace declared in the schema file
                    // itself.
                    schemaS.Add(null, xsdFile);

                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.ValidationType = ValidationType.Schema;
                    settings.Schemas = schemaS;
                    settings.ValidationEventHandler += ValidationCallBack;

                    reader = XmlReader.Create(xmlFile, settings);

                    // Reading every node is what drives validation; the loop body stays empty
                    // because problems arrive through the handler.
                    while (reader.Read())
                    {
                    }
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
                catch
                {
                    // Any exception, such as malformed XML or a schema that fails to load, counts
                    // as failure.
                    m_success = false;
                    if (reader != null)
                    {
                        reader.Close();
                    }
                }
            }
		}

		//
		// handlers
		//
		void ValidationCallBack(Object sender, ValidationEventArgs args)
		{
			// Because this handler is attached, validation errors are reported here instead of
			// being thrown.
			m_success = false;
		}
	}
}
