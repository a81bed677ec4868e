/*
 * Carries a project's EntityId, name and start date, plus a GUID, so each record identifies the
 * project in two ways.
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
public class ProjectStartDateViewData : ViewData {
	[DataMember]
	public EntityId ProjectId { get; set; }
	[DataMember]
	public string ProjectName { get; set; }
	/// <summary>
	/// A DateTime whose kind or time zone nothing here sets or normalizes.
	/// </summary>
	[DataMember]
	public System.DateTime StartDate { get; set; }
	
	[DataMember]
			public System.Guid ProjectUuid { get; set; }

		}
}
