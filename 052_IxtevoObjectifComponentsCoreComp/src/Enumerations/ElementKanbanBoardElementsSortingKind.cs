/*
 * Kanban board sort keys, explicitly numbered: Stereotype 0, Name 1, State 2.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    public enum ElementKanbanBoardElementsSortingKind
    {
        Stereotype = 0, 
        Name = 1,
        State = 2
    }
}
