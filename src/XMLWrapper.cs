using System;
using System.IO;
using System.Xml;

namespace KeyUtilities
{
    //**
    //* @brief  One element of a loaded XML document; the children it hands out share that document.
    //*/
    public class XMLWrapper
    {
        /// <summary>
        /// Document that the element belongs to.
        /// </summary>
        private XmlDocument document;
        /// <summary>
        /// Wrapped element; null while nothing is loaded.
        /// </summary>
        private XmlElement element;

        /// <summary>
        /// Constructor. A wrapper with nothing loaded has no children.
        /// </summary>
        public XMLWrapper()
        {
        }

        private XMLWrapper(XmlDocument doc, XmlElement elem)
        {
            document = doc;
            element = elem;
        }

        /// <summary>
        /// Load an XML file; false when it can't be read or isn't XML.
        /// </summary>
        public bool LoadXmlFile(string path)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    doc.Load(fs);
                }
                return SetDocument(doc);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Load XML text; false, keeping what was loaded, when the text isn't XML.
        /// </summary>
        public bool LoadXml(string text)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(text);
                return SetDocument(doc);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool SetDocument(XmlDocument doc)
        {
            document = doc;
            element = doc.DocumentElement;
            return true;
        }

        /// <summary>
        /// Element name.
        /// </summary>
        public string Tag
        {
            get { return (null == element) ? string.Empty : element.Name; }
        }

        /// <summary>
        /// Number of child elements.
        /// </summary>
        public int NumChildren
        {
            get
            {
                int count = 0;
                if (null != element)
                {
                    foreach (XmlNode node in element.ChildNodes)
                    {
                        if (node is XmlElement)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// The i-th child element, null when there is none.
        /// </summary>
        public XMLWrapper GetChild(int i)
        {
            return GetNthChildWithTag(null, i);
        }

        /// <summary>
        /// First child element with the tag, null when there is none.
        /// </summary>
        public XMLWrapper FindChild(string tag)
        {
            return GetNthChildWithTag(tag, 0);
        }

        /// <summary>
        /// First child element with the tag, null when there is none.
        /// </summary>
        public XMLWrapper GetChildWithTag(string tag)
        {
            return GetNthChildWithTag(tag, 0);
        }

        /// <summary>
        /// The n-th (from 0) child element with the tag (any tag when null), null when there is none.
        /// </summary>
        public XMLWrapper GetNthChildWithTag(string tag, int n)
        {
            if (null != element)
            {
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlElement && (null == tag || node.Name.Equals(tag)) && 0 == n--)
                    {
                        return new XMLWrapper(document, (XmlElement)node);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Attribute value, or an empty string when the attribute is absent.
        /// </summary>
        public string GetAttrValue(string name)
        {
            return (null == element) ? string.Empty : element.GetAttribute(name);
        }

        /// <summary>
        /// Drop the content.
        /// </summary>
        public void Clear()
        {
            document = null;
            element = null;
        }

        /// <summary>
        /// Remove each child element whose attribute has the value; count grows by the number removed.
        /// </summary>
        public void DeleteChild(string attrName, string attrValue, ref int count)
        {
            for (int i = NumChildren - 1; i >= 0; i--)
            {
                XMLWrapper child = GetChild(i);
                if (child.GetAttrValue(attrName).Equals(attrValue))
                {
                    element.RemoveChild(child.element);
                    count++;
                }
            }
        }

        /// <summary>
        /// Set an attribute.
        /// </summary>
        public void UpdateAttribute(string name, string value)
        {
            element.SetAttribute(name, value);
        }

        /// <summary>
        /// Add an attribute.
        /// </summary>
        public void AddAttribute(string name, string value)
        {
            element.SetAttribute(name, value);
        }

        /// <summary>
        /// Append a child element with the text and return it.
        /// </summary>
        public XMLWrapper NewChild(string tag, string content)
        {
            return new XMLWrapper(document, (XmlElement)element.AppendChild(CreateElement(tag, content)));
        }

        /// <summary>
        /// Insert a child element with the text before the first child and return it.
        /// </summary>
        public XMLWrapper NewChildToFirst(string tag, string content)
        {
            return new XMLWrapper(document, (XmlElement)element.PrependChild(CreateElement(tag, content)));
        }

        private XmlElement CreateElement(string tag, string content)
        {
            XmlElement newElement = document.CreateElement(tag);
            if (!string.IsNullOrEmpty(content))
            {
                newElement.InnerText = content;
            }
            return newElement;
        }

        /// <summary>
        /// Write the document to the file.
        /// </summary>
        public void SaveXmlForUpdate(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                document.Save(fs);
            }
        }
    }
}
