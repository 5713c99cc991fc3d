using System;
using System.Xml;

namespace Sage.STO.WebServices.Framework
{
    /// <summary>
    /// Merges the schema and customisation extensions into the documents that the service sends.
    /// </summary>
    public static class XMLHelper
    {
        private const string FIELD_NAME = "name";

        /// <summary>
        /// Adds each top-level definition of the extension schema to the schema. A definition of
        /// the same kind and name replaces the old one.
        /// </summary>
        public static void MergeSchemaCustomisations(XmlDocument schema, XmlDocument extensions)
        {
            Logger.Debug("XMLHelper.MergeSchemaCustomisations");

            foreach (XmlNode definition in extensions.DocumentElement.ChildNodes)
            {
                if (definition.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                string name = ((XmlElement)definition).GetAttribute(FIELD_NAME);
                XmlNode existing = null;
                foreach (XmlNode node in schema.DocumentElement.ChildNodes)
                {
                    if (node.NodeType == XmlNodeType.Element && node.LocalName == definition.LocalName
                        && ((XmlElement)node).GetAttribute(FIELD_NAME) == name)
                    {
                        existing = node;
                        break;
                    }
                }

                ReplaceOrAppend(schema.DocumentElement, existing, schema.ImportNode(definition, true));
            }

            Logger.Debug("Completed: XMLHelper.MergeSchemaCustomisations");
        }

        /// <summary>
        /// Adds the element under the node that the xpath selects in the target. An element of the
        /// same name already there is replaced, so no customisation stands twice.
        /// </summary>
        public static void MergeDocuments(XmlDocument target, XmlElement element, string xpath)
        {
            Logger.Debug(String.Format("XMLHelper.MergeDocuments({0}, {1})", element.Name, xpath));

            XmlNode parent = target.SelectSingleNode(xpath);
            if (parent == null)
            {
                throw new ArgumentException("No node found at " + xpath, "xpath");
            }

            ReplaceOrAppend(parent, parent.SelectSingleNode(element.Name), target.ImportNode(element, true));

            Logger.Debug(String.Format("Completed: XMLHelper.MergeDocuments({0}, {1})", element.Name, xpath));
        }

        private static void ReplaceOrAppend(XmlNode parent, XmlNode existing, XmlNode node)
        {
            if (existing != null)
            {
                parent.ReplaceChild(node, existing);
            }
            else
            {
                parent.AppendChild(node);
            }
        }
    }
}
