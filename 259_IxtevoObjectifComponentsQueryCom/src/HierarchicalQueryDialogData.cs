/*
 * A dialog payload holding one HierarchicalQueryConfigurationViewData as a child view, plus two
 * independent booleans, IsOrganizationContext and IsPortfolioContext.
 */
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/QueryComponent/QueryViewDatas" )]
    public class HierarchicalQueryDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public HierarchicalQueryConfigurationViewData QueryConfiguration { get; set; }
        [DataMember]
        public bool IsOrganizationContext { get; set; }
        [DataMember]
        public bool IsPortfolioContext { get; set; }
    }
}
