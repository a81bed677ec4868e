/*
 * Serializable summary of one project to be created, shown for confirmation: short and full names,
 * an XMI file path, the chosen template and organization names, and flags for creating it as a
 * template and for migration. It nests the create-project dialog data as a single child view, and
 * that view in turn carries the project creation view.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class CreateValueStreamsDialogConfirmProjectViewData: ViewData
    {
        [DataMember]
        public string ShortName { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string XMIFilePath { get; set; }
        [DataMember]
        public string SelectedTemplateName { get; set; }
        [DataMember]
        public bool CreateAsTemplate { get; set; }
        [DataMember]
        public string SelectedOrganizationName { get; set; }
        [DataMember]
        [ViewDataChildView]
        public CreateValueStreamsDialogCreateProjectDialogData CreateProjectDialog { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public bool IsMigrationFromOtherSystem { get; set; }
    }
}
