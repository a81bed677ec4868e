/*
 * Defines the XML shape of a cumulative flow diagram snapshot: a root element holding repeated
 * state elements, each with a name, a workload as double and a count as long.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.CumulativeFlowDiagramXmlSerializer
{
    public class CumulativeFlowDiagramState
    {
        [XmlElement("Name")]
        public string Name { get; set; }
        [XmlElement("RequirementWorkload")]
        public double RequirementWorkload { get; set; }
        [XmlElement("RequirementCount")]
        public long RequirementCount { get; set; }
    }

    /// <summary>
    /// The reader in CFDXmlSerializer accepts only XML whose root element has exactly this name;
    /// any other root gives an empty collection.
    /// </summary>
    [XmlRoot("CumulatioveFlowDiagramStates")]
    public class CumulativeFlowDiagramStateCollection
    {
        [XmlElement("CumulativeFlowDiagramState")]
        public List<CumulativeFlowDiagramState> items = new List<CumulativeFlowDiagramState>();
    }
}
