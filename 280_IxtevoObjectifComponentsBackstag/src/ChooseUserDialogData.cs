/*
 * Dialog data for choosing a user. Its only member is a child-view collection of
 * AvailableUserViewData records, serialized as one DataMember.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ChooseUserDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailableUserViewData> AvailableUsers { get; set; }
    }
}
