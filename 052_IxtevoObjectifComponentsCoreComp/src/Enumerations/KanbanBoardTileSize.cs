/*
 * Kanban tile sizes: Default is 0, then Medium 1 and Small 2.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum KanbanBoardTileSize
    {
        Default,
        Medium,
        Small
    }
}
