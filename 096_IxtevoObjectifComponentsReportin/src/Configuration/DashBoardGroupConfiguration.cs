/*
 * Describes one dashboard group as plain XML-serializable fields with no logic. It appears as an
 * item of DashBoardConfiguration.Groups, which supplies its element name there.
 */
using System.Xml.Serialization;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    [XmlRoot("DashBoardGroupConfiguration")]
    public class DashBoardGroupConfiguration
    {
        [XmlElement("GroupId")]
        public string GroupId
        { get; set; }

        [XmlElement("Position")]
        public long Position
        { get; set; }

        [XmlElement("Name")]
        public string Name
        { get; set; }

        [XmlElement("GroupSize")]
        public long GroupSize
        { get; set; }
    }
}
