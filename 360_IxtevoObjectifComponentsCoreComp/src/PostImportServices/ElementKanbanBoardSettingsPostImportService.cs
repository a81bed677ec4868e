/*
 * Adapts element Kanban boards to the shared Kanban post-import logic in the base class. It reads
 * the board's StateGroups XML and deserializes it into a list of state groups. It exposes and
 * replaces each group's project group id list, then writes the list back onto the board as XML.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.PostImportServices
{
    public class ElementKanbanBoardSettingsPostImportService : KanbanBoardSettingsPostImportServiceBase<ElementKanbanBoard, ElementKanbanBoardStateGroupList, ElementKanbanBoardStateGroup >
    {
        public override ElementKanbanBoardStateGroupList DeserializeSettings(string xmlSettings)
        {
            return ElementKanbanBoardStateGroup.FromXml(xmlSettings);
        }

        public override List<ElementKanbanBoardStateGroup> GetStateGroups(ElementKanbanBoardStateGroupList groupList)
        {
            return groupList.ElementKanbanBoardStateGroups;
        }

        public override List<string> GetProjectGroups(ElementKanbanBoardStateGroup stateGroup)
        {
            return stateGroup.ProjectGroupIds;
        }

        public override string GetSettings(ElementKanbanBoard contextKanbanBoard)
        {
            return contextKanbanBoard.StateGroups;
        }

        /// <summary>
        /// The new ids reach the board only after SerializeSettings writes the XML back to
        /// StateGroups.
        /// </summary>
        public override void SetProjectGroups(ElementKanbanBoardStateGroup stateGroup, List<string> projectGroups)
        {
            stateGroup.ProjectGroupIds = projectGroups;
        }

        public override void SerializeSettings(ElementKanbanBoard contextKanbanBoard, ElementKanbanBoardStateGroupList settings)
        {
            contextKanbanBoard.StateGroups = ElementKanbanBoardStateGroup.ToXml(settings);
        }
    }
}
