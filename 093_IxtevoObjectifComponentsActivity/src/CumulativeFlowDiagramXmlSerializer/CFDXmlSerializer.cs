/*
 * Converts collections of cumulative flow diagram states to and from XML strings with
 * XmlSerializer, and merges the state names found in a list of such strings. The reader never
 * throws: empty, null or unreadable XML all come back as an empty collection, so the name-merging
 * extension walks every string without stopping on a bad one.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramXmlSerializer
{
    public static class CFDXmlSerializer
    {
        public static string ConvertCumulativeFlowDiagramStateCollectionToXml(CumulativeFlowDiagramStateCollection states)
        {
            // The serializer is built from the argument's runtime type, so states must not be
            // null.
            var Serializer = new XmlSerializer(states.GetType());
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, states);
                return writer.ToString();
            }
        }

        public static CumulativeFlowDiagramStateCollection ConvertXmlToCumulativeFlowDiagramStateCollection(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new CumulativeFlowDiagramStateCollection();
            }

            try
            {
                var states = new CumulativeFlowDiagramStateCollection();
                var serializer = new XmlSerializer(states.GetType());
                using (var reader = new StringReader(xml))
                {
                    return (CumulativeFlowDiagramStateCollection)serializer.Deserialize(reader);
                }
            }
            catch
            {
                return new CumulativeFlowDiagramStateCollection();
            }
        }

        /// <summary>
        /// Collects distinct non-null names in first-seen order: strings holding states A,B and
        /// then B,C give A, B, C. Contains makes each check linear in the names found so far.
        /// </summary>
        public static List<string> GetStateNamesFromListOfXmlFormattedStates(this List<string> xmlList)
        {
            var stateNames = new List<string>();
            foreach (string xml in xmlList)
            {
                var states = ConvertXmlToCumulativeFlowDiagramStateCollection(xml);
                if (states != null)
                {
                    foreach (var state in states.items)
                    {
                        if (state.Name != null && !stateNames.Contains(state.Name))
                        {
                            stateNames.Add(state.Name);
                        }
                    }
                }
            }
            return stateNames;
        }
    }

}
