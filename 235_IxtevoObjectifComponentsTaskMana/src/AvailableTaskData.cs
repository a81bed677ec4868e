namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Has no members of its own. Renaming the type changes its default contract name.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class AvailableTaskData : ViewData
    {
    }
}
