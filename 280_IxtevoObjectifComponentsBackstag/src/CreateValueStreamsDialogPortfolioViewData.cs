/*
 * Portfolio data for the creation dialog, holding the value streams it contains; each entry pairs
 * a name with its project data and a create-project dialog.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogPortfolioViewData: ViewData
    {
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<CreateValueStreamsDialogValueStreamViewData> ContainedValueStreams { get; set; }
    }
}
