/*
 * Dialog payload wrapping a single CreateProjectViewData, marked as a child view of this data.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://vendor.example/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class GeneralCreateProjectDialogData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public CreateProjectViewData CreateProjectView { get; set; }
    }
}
