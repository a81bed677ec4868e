/*
 * Serializes a dashboard's list of group settings to XML text and back with XmlSerializer.
 * Failures become a plain Exception with a dashboard-specific message string, and the cause is
 * kept as InnerException.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration
{
    [XmlRoot("DashBoardConfiguration")]
    public class DashBoardConfiguration
    {
        /// <summary>
        /// No wrapper element is written: each group becomes its own Groups element under the root,
        /// in list order. Reading back keeps that order.
        /// </summary>
        [XmlElement("Groups")]
        public List<DashBoardGroupConfiguration> Groups
        { get; set; }

        public string ToXml()
        {
            try
            {
                using (var stringWriter = new StringWriter())
                {
                    var serializer = new XmlSerializer(typeof(DashBoardConfiguration));
                    serializer.Serialize(stringWriter, this);
                    return stringWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_DashBoardConfigurationSerializeFailed", ex);
            }
        }
        /// <summary>
        /// A null string makes the StringReader constructor throw inside the try, so it also
        /// surfaces as the wrapped exception.
        /// </summary>
        public static DashBoardConfiguration FromXml(string xml)
        {
            try
            {
                using (var stringReader = new StringReader(xml))
                {
                    var serializer = new XmlSerializer(typeof(DashBoardConfiguration));
                    return (DashBoardConfiguration)serializer.Deserialize(stringReader);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("_MESSAGE_|DashBoardService_Exception_DashBoardConfigurationDeserializeFailed", ex);
            }
        }
    }
}
