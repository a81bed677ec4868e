/*
 * Holds the Gantt options of a project plan export: further settings as a child view, whether all
 * activities are expanded, and a language tag.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ProjectPlanExportGanttViewSettingsData
	: ViewData
{
	[DataMember]
	[ViewDataChildView]
	public GanttViewSettingsData FurtherSettings
	{ get; set; }

	[DataMember]
	public Boolean ExpandAllActivities
	{ get; set; }

	/// <summary>
	/// An IETF language tag such as en-US, kept as a plain string and not validated here.
	/// </summary>
	[DataMember]
	public String IetfLanguageTag
	{ get; set; }
}
