/*
 * Models one stereotype node in a functional scope configuration tree. Each node carries an access
 * kind, an override flag, a name, type text, an id and a hierarchy string. It nests child nodes in
 * SubStereoTypes and its commands in GenericCommandViews. Further flags mark root and forbidden
 * stereotypes, availability for creating elements, and whether that availability is shown.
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
public class FunctionalScopeConfigurationStereoTypeViewData : ViewData {
	[DataMember]
	public RiaFramework.RiaAccessScopes.AccessKind FunctionScopeAccessKind { get; set; }
	/// <summary>
	/// Paired with FunctionScopeAccessKind, but the flag does not change that value anywhere in
	/// this type.
	/// </summary>
	[DataMember]
	public bool IsParentAccessKindOverridden { get; set; }
	[DataMember]
	public string StereoTypeName { get; set; }
	[DataMember]
	public string StereoTypeObjectiFType { get; set; }
	
	[DataMember]
	public EntityId StereoTypeId { get; set; }
	/// <summary>
	/// The collection is recursive, since each child is this same type, so only the data limits the
	/// tree's depth. Both collections stay null unless assigned.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData> SubStereoTypes { get; set; }
	
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<FunctionalScopeConfigurationCommandViewData> GenericCommandViews { get; set; }
	
	[DataMember]
	public string StereoTypeHierarchy { get; set; }
	[DataMember]
	public bool IsRootStereoType { get; set; }
	[DataMember]
	public bool IsForbiddenStereoType { get; set; }
	[DataMember]
	public bool StereotypeIsAvailableForCreatingElements { get; set; }
	[DataMember]
	public bool IsStereoTypeAvailableForCreatingElementsVisible { get; set; }

		}
}
