/*
 * Describes one domain user with the SAM account name, display name, user login, e-mail, phone,
 * mobile, initials and an administrator flag. String properties stay null when they are not set,
 * so code reading them must allow for absent values.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DomainUserViewData : ViewData
    {
        [DataMember]
        public bool IsAdministrator { get; set; }

        [DataMember]
        public string SamAccountName { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string UserLogin { get; set; }

        [DataMember]
        public string EMail { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Mobile { get; set; }

        [DataMember]
        public string Initials { get; set; }
    }
}
