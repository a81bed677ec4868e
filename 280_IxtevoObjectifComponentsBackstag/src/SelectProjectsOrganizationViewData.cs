/*
 * Models an organization node in a project-selection tree. Each node carries a name and stereotype
 * data, nests child organizations of the same type, and lists child projects as leaves.
 */
using EntityEnums = Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;
	using global::System.Collections.Generic;
	using global::System.Collections;
	using global::System.ComponentModel;
	using global::System.Linq;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;

[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
public class SelectProjectsOrganizationViewData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string StereoTypeName { get; set; }
	[DataMember]
	public EntityId StereoTypeId { get; set; }
	[DataMember]
	public string StereoTypeHierarchy { get; set; }
	/// <summary>
	/// The collection is recursive, so organizations nest as deep as the data goes. Both
	/// collections stay null unless assigned.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<SelectProjectsOrganizationViewData> ChildOrganizations { get; set; }
	
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<SelectProjectsProjectViewData> ChildProjects { get; set; }

		}
}
