/*
 * Top-level data for a functional scope configuration window: a name, the root list of stereotype
 * configuration nodes, and the functional scopes it includes. Both lists are child-view
 * collections.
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
public class FunctionalScopeConfigurationWindowData : ViewData {
	[DataMember]
	public string Name { get; set; }
	/// <summary>
	/// Each entry can hold its own SubStereoTypes, so this collection is only the root level of a
	/// tree.
	/// </summary>
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<FunctionalScopeConfigurationStereoTypeViewData> StereotypeConfigurations { get; set; }
	
	[DataMember]
	[ViewDataChildViewCollection]
	public ViewDataCollection<FunctionalScopeCompositionViewData> IncludedFunctionalScopes { get; set; }

		}
}
