using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration
{
    public static class ContextMenuBuilderService
    {

        #region Methods (1) 

        // Public Methods (1) 

        public static bool IsCreateCommandAvailableForStereoTypeAccessKind(IEnumerable<CommandCreatingTypesAttribute> typesCreatedByCommand)
        {
            // No created types, or no workspace menu to check access with, means no limit, so the
            // command is offered.
            if (typesCreatedByCommand == null || !typesCreatedByCommand.Any() || ApplicationService.WorkspaceMenu == null)
                return true;

            // All rather than Any: the command is offered only if the user may create every type
            // it produces.
            return typesCreatedByCommand.All(IsCommandCreatingTypeAvailableForStereoTypeAccessKind);
        }

        #endregion Methods 

        #region Utility methods (1) 

        // Private Methods (1) 

        private static bool IsCommandCreatingTypeAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute typeCreatedByCommand)
        {
            // Without a stereotype name, access is checked for the entity type alone, passing null
            // as the stereotype id.
            if (string.IsNullOrEmpty(typeCreatedByCommand.StereoTypeName))
            {
                return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeCreatedByCommand.EntityTypeFullName, null);
            }
            var stereoTypeFromAttribute = ApplicationService.WorkspaceMenu.GetStereotypeByNameFromCache(typeCreatedByCommand.StereoTypeName);
            if (stereoTypeFromAttribute == null)
            {
                // kann eigentlich nicht vorkommen, da der Objektname im BOT aus der XML statt aus der Anwendung ermittelt wird und dadurch eigentlich immer gültig sein sollte.
                // sollte aber trotzdem ein Fehler vorkommen, wird der Command angeboten, da eine Überprüfung hier nicht möglich ist
                return true;
            }
            // Checks create rights for the entity type under this stereotype id, which per the
            // method name also covers sub-stereotypes.
            return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType(typeCreatedByCommand.EntityTypeFullName, stereoTypeFromAttribute.EntityId.Id);
        }

        #endregion Utility methods 
    }
}
