/*
 * Holds the requirement states read from a project as a child view collection, from which states
 * can be selected.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class SelectRequirementStatesFromProjectViewData
	: ViewData
{
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection
		<RequirementStateFromProjectViewData>
		RequirementStates
	{ get; set; }
}
