/*
 * One value stream entry in the creation dialog's portfolio: a name, plus the linked project's
 * data and the create-project dialog data, both held as single child views.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogValueStreamViewData: ViewData
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        [ViewDataChildView]
        public CreateValueStreamsDialogCreateProjectDialogData CreateProjectDialog { get; set; }
        [DataMember]
        [ViewDataChildView]
        public CreateValueStreamsDialogProjectViewData ValueStreamProject { get; set; }
    }
}
