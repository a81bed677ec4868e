/*
 * Root data for the confirmation step, holding the collection of projects to create; each entry
 * carries its own names, flags and nested create-project dialog data.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogConfirmViewData: ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogConfirmProjectViewData> ProjectsToCreate { get; set; }
    }
}
