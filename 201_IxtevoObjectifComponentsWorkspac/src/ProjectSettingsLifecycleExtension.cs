/*
 * Server-side save hook for project settings that turns on the navigation bar when a project
 * opens, but only on the save where the settings entity is still transient.
 */
using Ixtevo.RiaFramework.RiaServices;
using WorkspaceEntityWrappers = Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices
{
    public class ProjectSettingsLifecycleExtension : EntityWrapperExtensionBase<WorkspaceEntityWrappers.ProjectSettings>
    {

        public override EntityExtensionType GetExtensionType()
        {
            return EntityExtensionType.RiaServices | EntityExtensionType.Server | EntityExtensionType.SaveEntity;
        }

        public override void OnSave(RiaSession session, WorkspaceEntityWrappers.ProjectSettings projectSettings)
        {
            // Settings that are already stored keep their current value, so a later save never
            // overrides the user's choice.
            if (!projectSettings.IsEntityTransient)
            {
                return;
            }

            projectSettings.ShowNavigationBarWhenOpeningProject = true;
        }
    }
}
