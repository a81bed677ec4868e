/*
 * Has the same shape as SelectDatabaseUserDialogData but is a separate contract type, so the two
 * are not interchangeable when serialized.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class SelectDatabaseUsersDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SelectDatabaseUserViewData> DatabaseUsers { get; set; }
    }
}
