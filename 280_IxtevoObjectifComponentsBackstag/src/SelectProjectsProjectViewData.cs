/*
 * Describes a project leaf in the project-selection tree: its name, its stereotype name, id and
 * hierarchy string, and a UserIsProjectUser flag.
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

[DataContract (Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
public class SelectProjectsProjectViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string StereoTypeName { get; set; }
	[DataMember]
	public EntityId StereoTypeId { get; set; }
	[DataMember]
	public string StereoTypeHierarchy { get; set; }
	/// <summary>
	/// Whoever builds the record sets this flag, and nothing in this type computes it.
	/// </summary>
	[DataMember]
	public bool UserIsProjectUser { get; set; }

		}
}
