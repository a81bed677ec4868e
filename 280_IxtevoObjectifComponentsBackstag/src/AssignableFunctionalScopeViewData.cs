/*
 * Carries the name and stereotype hierarchy string of an assignable functional scope as a
 * serializable view-data record; nothing here checks or fills either value.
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
public class AssignableFunctionalScopeViewData : ViewData {
	/// <summary>
	/// Only members marked DataMember are serialized, and by default under the property name, so
	/// renaming a property changes the contract.
	/// </summary>
	[DataMember]
	public string Name { get; set; }
	[DataMember]
	public string StereoTypeHierarchy { get; set; }

		}
}
