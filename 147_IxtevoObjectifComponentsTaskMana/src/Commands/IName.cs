namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
    /// <summary>
    /// A view model that shows a name; the select commands read the name property by this name.
    /// </summary>
    public interface IName
    {
        string Name { get; }
    }
}
