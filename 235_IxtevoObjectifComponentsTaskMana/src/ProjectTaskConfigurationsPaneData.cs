/*
 * Carries the task configurations for the project pane. Its member has the same name and element
 * type as the one in the organization and system pane classes.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ProjectTaskConfigurationsPaneData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ObjectifTaskConfigurationViewData> ObjectifTaskConfigurations { get; set; }
    }
}
