/*
 * Holds the top level of the activity selection tree, and each root's ChildActivities carries the
 * rest of the hierarchy.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class SelectProjectActivityDialogData : ViewData
    {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<SelectProjectActivityActivityViewData> RootActivities { get; set; }
    }
}
