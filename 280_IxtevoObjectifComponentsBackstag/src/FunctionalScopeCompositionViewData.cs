/*
 * Refers to one included functional scope by display name and EntityId.
 * FunctionalScopeConfigurationWindowData.IncludedFunctionalScopes holds a list of these.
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
public class FunctionalScopeCompositionViewData : ViewData {
	[DataMember]
	public string IncludedFunctionalScopeName { get; set; }
	[DataMember]
	public EntityId IncludedFunctionalScopeId { get; set; }

		}
}
