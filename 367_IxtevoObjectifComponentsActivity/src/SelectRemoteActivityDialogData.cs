/*
 * Backs a dialog for choosing a remote activity. It combines a view listing remote projects, a
 * view listing a project's activities, and the dialog's settings, all as child views.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;

using Ixtevo.RiaFramework.RiaViewData;

using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

[DataContract( Namespace = "http://vendor.example/Objectif/Components/ActivityComponent/ActivityViewDatas" )]
public class SelectRemoteActivityDialogData
	: ViewData
{
	[DataMember]
	[ViewDataChildView]
	public SelectRemoteProjectViewData SelectRemoteProjectView
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public SelectRemoteActivityViewData SelectRemoteActivityView
	{ get; set; }

	[DataMember]
	[ViewDataChildView]
	public DialogSettingsViewData DialogSettings
	{ get; set; }
}
