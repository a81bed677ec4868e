/*
 * Serializes a project group's name along with its stereotype name, id and hierarchy string. Two
 * ViewDataExtension attributes link it to a pattern view-data member named AdditionalChildren and
 * to a project group selection dialog member named ProjectGroups.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using global::System.Collections.Generic;
	using global::System.Collections;
	using global::System.ComponentModel;
	using global::System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

/// <summary>
/// The target types and members are named by strings, so renaming either target is not checked at
/// compile time.
/// </summary>
[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
[ViewDataExtension("Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData", "AdditionalChildren")]
[ViewDataExtension("Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.SelectProjectGroupDialogData", "ProjectGroups")]
public class ProjectGroupViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string StereoTypeName { get; set; }
	[DataMember]
	public EntityId StereoTypeId { get; set; }
	[DataMember]
	public string StereoTypeHierarchy { get; set; }

		}
}
