namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Has no members of its own. One instance is serialized per entry in the templates list.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/TaskManagerComponent/TaskManagerViewDatas")]
    public class TaskAvailableGeneratedDocumentTemplateViewData : ViewData
    {
    }
}
