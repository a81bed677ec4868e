/*
 * Thin wrapper that exposes a single create-project view as a child view and is used by both the
 * confirm entries and the value stream entries of the dialog.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogCreateProjectDialogData: ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public CreateProjectViewData CreateProjectView { get; set; }
    }
}
