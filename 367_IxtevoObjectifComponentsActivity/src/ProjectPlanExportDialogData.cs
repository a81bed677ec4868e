/*
 * Gathers what a project plan export dialog works on: the plan, document settings, Gantt view
 * settings, and activity and organization plan views, each as a child view.
 */
using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class ProjectPlanExportDialogData
	: ViewData
{
	/// <summary>
	/// Each child is a separate reference that stays null until assigned, so readers of the dialog
	/// should expect unset sections.
	/// </summary>
	[DataMember]
	[ViewDataChildView]
	public ProjectPlanViewData ProjectPlan
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public ProjectPlanExportDocumentSettingsData DocumentSettings
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public ProjectPlanExportGanttViewSettingsData GanttViewSettings
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public ActivityProjectPlanViewData ActivityProjectPlan
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public OrganizationPlanViewData OrganizationPlan
	{ get; set; }
}
