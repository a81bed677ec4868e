/*
 * Helpers that write an XDocument to a string and read one back, plus attribute accessors that
 * store booleans as "1" or "0" text. HierarchicalQueryPropertyLayoutSettingsSerializer writes with
 * SetBoolAttributeValue and SerializeToString, and reads with LoadXml and GetBoolAttributeValue.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas.Utils
{
    public static class XmlExtension
    {
        public static string SerializeToString( this XDocument xmlDocument )
        {
            // A plain StringWriter reports UTF-16, which Save would copy into the XML declaration.
            // This subclass makes the declaration say utf-8 instead.
            Utf8StringWriter sw = new Utf8StringWriter();
            xmlDocument.Save( sw, SaveOptions.None );
            return sw.ToString();
        }

        public static XDocument LoadXml( string xmlString )
        {
            try
            {
                XmlTextReader reader = new XmlTextReader( new StringReader( xmlString ) );
                // DTDs are prohibited and no resolver is set, so nothing external is fetched.
                // Input that contains a DTD throws and ends in the catch below.
                reader.DtdProcessing = DtdProcessing.Prohibit;
                reader.XmlResolver = null;
                XDocument xmlDocument = XDocument.Load( reader );

                // Callers test only for null, so a document without a root is reported the same
                // way as a parse failure.
                if( xmlDocument.Root == null )
                {
                    return null;
                }
                return xmlDocument;
            }
            catch( Exception )
            {
                // Every failure, whether a null string or empty or malformed text, becomes a null
                // result rather than an exception.
                return null;
            }
        }

        public static bool GetBoolAttributeValue( this XElement element, string attributeName, bool defaultValue )
        {
            // The default is turned into its own "1" or "0" form. A missing attribute therefore
            // returns defaultValue, while a present one is true only when it reads exactly "1".
            string attributeValue = element.GetAttributeValue( attributeName, defaultValue ? "1" : "0" );

            return attributeValue == "1";
        }

        public static void SetBoolAttributeValue( this XElement element, string attributeName, bool value )
        {
            element.SetAttributeValue( attributeName, value ? "1" : "0" );
        }

        public static string GetAttributeValue( this XElement element, string attributeName, string defaultValue )
        {
            // The attribute is looked up by a plain local name with no namespace, so namespaced
            // attributes are not matched.
            XAttribute attribute = element.Attribute( attributeName );
            if( attribute != null )
            {
                return attribute.Value;
            }

            return defaultValue;
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding
            {
                get
                {
                    return Encoding.UTF8;
                }
            }
        }
    }
}
