/*
 * Wraps the create-project view as one child view for the single value stream dialog, in the same
 * way as the wrapper used by the creation dialog.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamDialogCreateProjectDialogData: ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public CreateProjectViewData CreateProjectView { get; set; }
    }
}
