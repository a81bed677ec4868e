namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Has no members of its own, so only base ViewData state is serialized when it is sent as
    /// ExecutedExtension.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationExtensionViewData : ViewData
    {
    }
}
