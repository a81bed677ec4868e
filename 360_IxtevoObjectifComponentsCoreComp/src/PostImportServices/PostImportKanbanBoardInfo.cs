/*
 * Wraps one kanban board for post-import processing, holding the board wrapper, its underlying
 * instance as IDomainElement and a flag for whether it was newly created; all three are fixed in
 * the constructor.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;

    public class PostImportKanbanBoardInfo<TKanbanBoardType> where TKanbanBoardType : IDomainEntityWrapper
    {
        public PostImportKanbanBoardInfo(TKanbanBoardType kanbanBoard, bool isNew)
        {
            this.ContextBoard = kanbanBoard;
            // The "as" cast leaves Instance null when GetInstance returns something that is not an
            // IDomainElement.
            this.Instance = kanbanBoard.GetInstance() as IDomainElement;
            this.IsNew = isNew;
        }

        public TKanbanBoardType ContextBoard { get; private set; }

        public bool IsNew { get; private set; }

        public IDomainElement Instance { get; private set; }
    }
}
