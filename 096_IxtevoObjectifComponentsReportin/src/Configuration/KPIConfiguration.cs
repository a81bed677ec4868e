/*
 * Holds a KPI item's context and detail type and converts them to and from XML text with
 * XmlSerializer. Through IContextConfiguration it shares the context members with
 * ChartConfiguration, but it has no unit, extended configuration or sprint duration field. ToXml
 * and FromXml wrap failures in a plain Exception with KPI-specific message strings.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    [XmlRoot("KPIConfiguration")]
    public class KPIConfiguration : IContextConfiguration
    {
        /// <summary>
        /// A bool element is written for both values. XML lacking this element reads back as false.
        /// </summary>
        [XmlElement("IncludeElementHierarchy")]
        public bool IncludeElementHierarchy
        { get; set; }

        [XmlElement("ContextStereoTypeId")]
        public string ContextStereoTypeId
        { get; set; }

        [XmlElement("ContextStereoTypeHierarchy")]
        public string ContextStereoTypeHierarchy
        { get; set; }

        [XmlElement("ContextKind")]
        public DashBoardItemContextKind ContextKind
        { get; set; }

        /// <summary>
        /// The enum is written by name. An unknown name in the input makes FromXml fail with the
        /// wrapped exception.
        /// </summary>
        [XmlElement("DetailedType")]
        public DashBoardItemDetailedType DetailedType
        { get; set; }
        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof(KPIConfiguration));
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                // The caller sees only System.Exception; the XmlSerializer error, typically an
                // InvalidOperationException, is in InnerException.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_KPIConfigurationSerializeFailed", ex);
            }
        }
        public static KPIConfiguration FromXml(string xml)
        {
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(KPIConfiguration));
                    return (KPIConfiguration)serializer.Deserialize(stringReader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_KPIConfigurationDeserializeFailed", ex);
            }
        }
    }
}
