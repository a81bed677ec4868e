/*
 * Names one requirement state taken from a project; this name is the only member that tells states
 * apart.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class RequirementStateFromProjectViewData
	: ViewData
{
	[DataMember]
	public string Name
	{ get; set; }
}
