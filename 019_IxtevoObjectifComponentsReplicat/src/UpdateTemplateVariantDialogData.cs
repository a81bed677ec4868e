/*
 * Collects the data for a dialog updating a project from a template: the offered template
 * variants, the selected project id, the template name and its stereotype, an organization tree of
 * UpdateTemplateOrgViewData nodes, and a single project template view taken from the backstage
 * component.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Constants;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas
{
	[DataContract(
		Namespace =
			"http://Ixtevo.de/Objectif/Components/ReplicationComponent/ReplicationViewDatas"
	)]
	public class UpdateTemplateVariantDialogData : ViewData
	{
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<TemplateVariantViewData> TemplateVariants { get; set; }

		[DataMember]
		public EntityId SelectedProjectId { get; set; }

		[DataMember]
		public string TemplateName { get; set; }

		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<UpdateTemplateOrgViewData> Organizations { get; set; }

		[DataMember]
		[ViewDataChildView]
		public ProjectTemplateViewData ProjectTemplate { get; set; }

		[DataMember]
		public ProjectStereoType TemplateStereoType { get; set; }
	}
}
