namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Declares no members of its own, so the data contract serializer writes only what the
    /// ViewData base contributes. The contract namespace must stay as is for wire compatibility.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class ObjectifTaskConfigurationViewData : ViewData
    {
    }
}
