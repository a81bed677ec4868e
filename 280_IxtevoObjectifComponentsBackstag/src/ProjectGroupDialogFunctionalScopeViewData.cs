/*
 * Names one functional scope assigned to a project group and carries its EntityId.
 * ProjectGroupDialogData.FunctionalScopeAssignments is a list of these.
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
public class ProjectGroupDialogFunctionalScopeViewData : ViewData {
	[DataMember]
	public string FunctionalScopeName { get; set; }
	[DataMember]
	public EntityId FunctionalScopeId { get; set; }

		}
}
