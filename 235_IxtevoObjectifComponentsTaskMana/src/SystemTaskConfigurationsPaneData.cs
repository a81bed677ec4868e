/*
 * Carries the task configurations for the system pane. It has the same single collection member as
 * the organization and project pane classes.
 */
namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class SystemTaskConfigurationsPaneData : ViewData
    {
        [DataMember]
        public ViewDataCollection<ObjectifTaskConfigurationViewData> ObjectifTaskConfigurations { get; set; }
    }
}
