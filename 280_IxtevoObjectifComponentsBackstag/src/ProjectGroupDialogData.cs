/*
 * Holds the state of a project group dialog: its name, members, an administrative-mode flag,
 * hourly rates, a currency unit, a project id, functional scope assignments, profile links, an
 * e-mail address and an LDAP path.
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

[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
public class ProjectGroupDialogData : ViewData {
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<ProjectGroupDialogProjectGroupMemberViewData> ProjectGroupMembers { get; set; }
	
	[DataMember]
	public bool IsAdministrativeMode { get; set; }
	/// <summary>
	/// Unlike the other collections, elements here are typed only as ViewData and marked as an
	/// extension collection. Any ViewData subtype can appear, so readers must check the concrete
	/// type.
	/// </summary>
	[DataMember]
	[ViewDataChildViewExtensionCollection]
	public ViewDataCollection<ViewData> HourlyRates { get; set; }
	
	[DataMember]
	public string ProjectCurrencyUnit { get; set; }
	[DataMember]
	public EntityId ProjectId { get; set; }
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<ProjectGroupDialogFunctionalScopeViewData> FunctionalScopeAssignments { get; set; }
	
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<ProjectGroupDialogProfileViewData> ProfileRshps { get; set; }
	
	[DataMember]
	public string EMail { get; set; }
	[DataMember]
	public string LDAPPath { get; set; }

		}
}
