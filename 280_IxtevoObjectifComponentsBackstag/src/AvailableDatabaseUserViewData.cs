/*
 * Carries one database user as a serializable view-data record with its login, full name and
 * administrator flag. Each property is a DataMember, so DataContractSerializer includes all three.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class AvailableDatabaseUserViewData : ViewData
    {
        [DataMember]
        public string Login { get; set; }

        [DataMember]
        public bool IsAdministrator { get; set; }

        [DataMember]
        public string FullName { get; set; }
    }
}
