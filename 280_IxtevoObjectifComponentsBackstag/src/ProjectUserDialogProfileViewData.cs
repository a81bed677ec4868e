/*
 * Links a project user to one target profile by name and EntityId. It has the same members as
 * ProjectGroupDialogProfileViewData but is a distinct data-contract type, so the two are not
 * interchangeable when serialized.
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
public class ProjectUserDialogProfileViewData : ViewData {
	[DataMember]
	public string TargetProfileName { get; set; }
	[DataMember]
	public EntityId TargetProfileId { get; set; }

		}
}
