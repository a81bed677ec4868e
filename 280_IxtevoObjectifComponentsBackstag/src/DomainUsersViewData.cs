/*
 * Groups the users of one domain with that domain's name and NetBIOS name. It also holds a
 * string-to-string ImportPropertyMappings dictionary, which DataContractSerializer writes as a
 * key/value collection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DomainUsersViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DomainUserViewData> DomainUsers { get; set; }

        [DataMember]
        public string DomainName { get; set; }

        [DataMember]
        public string DomainNetBiosName { get; set; }

        [DataMember]
        public Dictionary<string, string> ImportPropertyMappings { get; set; }
    }
}
