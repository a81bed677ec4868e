namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

public partial class ViewGroupItemReferencedElementKanbanBoardModel
{
}
