/*
 * Carries the task configurations for the organization pane. Its only member has the same name and
 * element type as the members of the project and system pane classes.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class OrganizationTaskConfigurationsPaneData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ObjectifTaskConfigurationViewData> ObjectifTaskConfigurations { get; set; }
    }
}
