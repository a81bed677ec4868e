/*
 * Stores the minimum and maximum date settings of a Gantt image as two strings and converts them
 * to and from XML text with XmlSerializer. Failures in either direction become a plain Exception
 * with a generic configuration message string, and the cause is kept as InnerException.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    [XmlRoot("GanttImageSettings")]
    public class GanttImageSettings
    {
        /// <summary>
        /// The values are kept as raw text, and nothing here parses or checks them as dates. A null
        /// value is left out of the XML.
        /// </summary>
        [XmlElement("MinDateConfig")]
        public string MinDateConfig { get; set; }

        [XmlElement("MaxDateConfig")]
        public string MaxDateConfig { get; set; }
        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof(GanttImageSettings));
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ConfigurationSerializeFailed", ex);
            }
        }
        /// <summary>
        /// Elements missing from the input leave the matching property null.
        /// </summary>
        public static GanttImageSettings FromXml(string xml)
        {
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(GanttImageSettings));
                    return (GanttImageSettings)serializer.Deserialize(stringReader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ConfigurationDeserializeFailed", ex);
            }
        }
    }
}
