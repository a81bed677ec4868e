/*
 * Keeps grid settings strings for one hierarchical query, keyed by the HierarchicalQueryUuid
 * string. There is one string for the regular grid and a separate one for the mobile grid.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class HierarchicalQuerySettingsViewData : ViewData
    {
        [DataMember]
        public string HierarchicalQueryUuid { get; set; }
        [DataMember]
        public string GridSettings { get; set; }
        [DataMember]
        public string GridSettingsMobile { get; set; }
    }
}
