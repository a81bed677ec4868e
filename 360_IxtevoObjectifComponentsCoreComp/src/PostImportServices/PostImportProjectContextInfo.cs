/*
 * Gathers per-project state for post-import processing. It holds kanban boards tagged as new or
 * modified, created project groups that are assigned later, a string map of project group
 * settings, and the context project and pattern. The board list and settings map are created up
 * front. The created groups, project and pattern are set by callers afterwards.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaServices;

    public class PostImportProjectContextInfo<TKanbanBoardType> where TKanbanBoardType : IDomainEntityWrapper
    {
        public PostImportProjectContextInfo(IList<TKanbanBoardType> createdKanbanBoards)
            : this(createdKanbanBoards, null)
        {
        }

        public PostImportProjectContextInfo(IList<TKanbanBoardType> createdKanbanBoards, IList<TKanbanBoardType> modifiedKanbanBoards)
        {
            this.KanbanBoards = new List<PostImportKanbanBoardInfo<TKanbanBoardType>>();
            // Both collections exist from construction on, so callers can add to them without null
            // checks.
            this.ProjectGroupSettingMap = new Dictionary<string, string>();

            // Created boards are added before modified ones, so new boards come first in
            // KanbanBoards; a null list adds nothing.
            if (createdKanbanBoards != null)
            {
                foreach (TKanbanBoardType createdKanbanBoard in createdKanbanBoards)
                {
                    this.KanbanBoards.Add(new PostImportKanbanBoardInfo<TKanbanBoardType>(createdKanbanBoard, true));
                }
            }

            if (modifiedKanbanBoards != null)
            {
                foreach (TKanbanBoardType modifiedKanbanBoard in modifiedKanbanBoards)
                {
                    this.KanbanBoards.Add(new PostImportKanbanBoardInfo<TKanbanBoardType>(modifiedKanbanBoard, false));
                }
            }
        }

        /// <summary>
        /// True as soon as any list has been assigned, even an empty one, which tells "not yet
        /// computed" apart from "none created".
        /// </summary>
        public bool CreatedProjectGroupsInitialized => this.CreatedProjectGroups != null;

        public IList<ProjectGroup> CreatedProjectGroups { get; set; }

        public IDictionary<string, string> ProjectGroupSettingMap { get; private set; }

        public IList<PostImportKanbanBoardInfo<TKanbanBoardType>> KanbanBoards { get; private set; }

        public Project ContextProject { get; set; }

        public Pattern ContextPattern { get; set; }
    }
}
