/*
 * Dialog data for choosing a database user. Its only member is a child-view collection of
 * AvailableDatabaseUserViewData records, serialized as one DataMember.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ChooseDatabaseUserDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableDatabaseUserViewData> AvailableDatabaseUsers { get; set; }
    }
}
