/*
 * Dialog data for picking domain users. It holds a child-view collection of DomainUsersViewData
 * and its own ImportPropertyMappings dictionary, which has the same type as the dictionary each
 * DomainUsersViewData holds.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class SelectDomainUsersDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DomainUsersViewData> DomainUsersViews { get; set; }

        [DataMember]
        public Dictionary<string, string> ImportPropertyMappings { get; set; }
    }
}
