/*
 * Round-trips a list of named, coloured entries through XML text with XmlSerializer. ToXml writes
 * this object to a string and FromXml rebuilds one from such a string. Either direction turns any
 * failure into a plain Exception that carries a fixed message string and keeps the cause as
 * InnerException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    [XmlRoot("CalculatedPropertyChartItemExtendedConfiguration")]
    public class CalculatedPropertyChartItemExtendedConfiguration
    {
        /// <summary>
        /// XmlElement on a list writes no wrapper element. Two entries become two sibling
        /// SelectedProperties elements directly under the root, each holding Name and Color.
        /// </summary>
        [XmlElement("SelectedProperties")]
        public List<CalculatedPropertyChartItemProperty> SelectedProperties
        { get; set; }
        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof(CalculatedPropertyChartItemExtendedConfiguration));
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                // The message string is the same one ChartConfiguration uses, so only the inner
                // exception tells the two apart.
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationSerializeFailed", ex);
            }
        }
        public static CalculatedPropertyChartItemExtendedConfiguration FromXml(string xml)
        {
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(CalculatedPropertyChartItemExtendedConfiguration));
                    return (CalculatedPropertyChartItemExtendedConfiguration)serializer.Deserialize(stringReader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_ChartConfigurationDeserializeFailed", ex);
            }
        }
    }

    /// <summary>
    /// XmlRoot only matters when this type is serialized on its own; inside the list, the element
    /// name comes from SelectedProperties.
    /// </summary>
    [XmlRoot("CalculatedPropertyChartItemProperty")]
    public class CalculatedPropertyChartItemProperty
    {
        [XmlElement("Name")]
        public string Name
        { get; set; }

        [XmlElement("Color")]
        public long Color
        { get; set; }
    }
}
