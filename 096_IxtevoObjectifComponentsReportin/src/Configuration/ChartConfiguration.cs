/*
 * Holds one chart's settings and converts them to and from XML text with XmlSerializer. It
 * implements IContextConfiguration, so its context fields can be read through that interface, as
 * KPIConfiguration's can. ToXml and FromXml wrap any failure in a plain Exception that carries a
 * fixed message string and the original cause, including a null or empty input string.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    [XmlRoot("ChartConfiguration")]
    public class ChartConfiguration : IContextConfiguration
    {
        [XmlElement("ChartUnit")]
        public string ChartUnit
        { get; set; }

        [XmlElement("IncludeElementHierarchy")]
        public bool IncludeElementHierarchy
        { get; set; }

        [XmlElement("ContextStereoTypeId")]
        public string ContextStereoTypeId
        { get; set; }

        [XmlElement("ContextStereoTypeHierarchy")]
        public string ContextStereoTypeHierarchy
        { get; set; }

        /// <summary>
        /// XmlSerializer writes enum members by name, so renaming a member of either enum stops
        /// FromXml from reading XML written earlier. A new instance starts at value 0, which is
        /// Project here and Undefined for DetailedType.
        /// </summary>
        [XmlElement("ContextKind")]
        public DashBoardItemContextKind ContextKind
        { get; set; }

        [XmlElement("DetailedType")]
        public DashBoardItemDetailedType DetailedType
        { get; set; }

        /// <summary>
        /// Kept as plain text, so any markup it holds is escaped as element content rather than
        /// nested as child elements.
        /// </summary>
        [XmlElement("ExtendedConfiguration")]
        public string ExtendedConfiguration
        { get; set; }

        [XmlElement("SprintDuration")]
        public long? SprintDuration
        { get; set; }
        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof(ChartConfiguration));
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationSerializeFailed", ex);
            }
        }
        public static ChartConfiguration FromXml(string xml)
        {
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(ChartConfiguration));
                    return (ChartConfiguration)serializer.Deserialize(stringReader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationDeserializeFailed", ex);
            }
        }
    }
}
