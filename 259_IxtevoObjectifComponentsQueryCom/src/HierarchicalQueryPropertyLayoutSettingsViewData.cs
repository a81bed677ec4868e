/*
 * Holds a single WithIcon flag. HierarchicalQueryPropertyLayoutSettingsSerializer turns it into,
 * and back from, an XML StyleSettings element.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class HierarchicalQueryPropertyLayoutSettingsViewData : ViewData
    {
        [DataMember]
        public bool WithIcon { get; set; }
    }
}
