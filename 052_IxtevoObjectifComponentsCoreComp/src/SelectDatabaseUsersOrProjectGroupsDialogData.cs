/*
 * Offers both project groups and database users in one dialog as two separate child view
 * collections, so either list can be empty without affecting the other.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectDatabaseUsersOrProjectGroupsDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectProjectGroupViewData> ProjectGroups { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectDatabaseUserViewData> DatabaseUsers { get; set; }

    }
}
