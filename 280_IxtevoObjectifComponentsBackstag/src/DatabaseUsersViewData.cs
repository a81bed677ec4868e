/*
 * List view data for database users. It holds the row collection, an administrative-mode flag and
 * the server's local named-user licence count, which is sent once here rather than on each
 * DatabaseUserViewData row.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class DatabaseUsersViewData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<DatabaseUserViewData> DatabaseUsers { get; set; }

        [DataMember]
        public bool IsAdministrativeMode { get; set; }

        [DataMember]
        public long CountOfLocalNamedUserLicensesOnServer { get; set; }
    }
}
