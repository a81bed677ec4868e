/*
 * Holds a configuration as a tree of Parameter entries and turns it into an XML string and back
 * with XmlSerializer, so a configuration can be stored as text and restored.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration
{
    public class ConfigurationType
    {
        public ConfigurationType()
        {
            // Starts with an empty list so callers can add parameters without checking for null.
            Parameter = new List<Parameter>();
        }
        public List<Parameter> Parameter { get; set; }

        public string SerializeToXml()
        {
            XmlSerializer rhsXmlSerializer = new XmlSerializer(typeof(ConfigurationType));
            StringWriter outputStream = new StringWriter();
            rhsXmlSerializer.Serialize(outputStream, this);
            string result = outputStream.ToString();
            outputStream.Close();
            return result;
        }

        public static ConfigurationType DeserializeFromXml(string xmlString)
        {
            XmlSerializer rhsXmlSerializer = new XmlSerializer(typeof(ConfigurationType));
            StringReader strReader = new StringReader(xmlString);
            var configInstance = rhsXmlSerializer.Deserialize(strReader) as ConfigurationType;
            strReader.Close();
            return configInstance;
        }
    }

    public class Parameter
    {
        public Parameter()
        {
            // Only SubParameter is created here; Values stays null until a caller assigns it.
            SubParameter = new List<Parameter>();
        }
        public string Id { get; set; }
        public Object Value { get; set; }
        public List<Object> Values { get; set; }
        /// <summary>
        /// Each parameter can hold child parameters, so the configuration forms a tree of any
        /// depth.
        /// </summary>
        public List<Parameter> SubParameter { get; set; }
    }
}
