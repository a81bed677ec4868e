using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Extensions
{
    /// <summary>
    /// Provides access to the UiConfigurationComponent of the given models.
    /// </summary>
    public static class ApplicationDefinitionExtension
    {
        /// <summary>
        /// ToWorkspaceMenuViewModel() casting to the lowlevel view model.
        /// </summary>
        /// <param name="model">The model.</param>
        public static WorkspaceMenuViewModel ToWorkspaceMenuViewModel(this IWorkspaceMenu model)
        {
            // A null model also fails this test and throws, so the method never returns null.
            if (!(model is WorkspaceMenuViewModel))
            {
                throw new ArgumentException("IWorkspaceMenu instance must be of type WorkspaceMenuViewModel");
            }

            return model as WorkspaceMenuViewModel;
        }

        /// <summary>
        /// ToWorkspaceViewModel() casting to the lowlevel view model.
        /// </summary>
        /// <param name="model">The model.</param>
        public static WorkspaceViewModel ToWorkspaceViewModel(this IWorkspace model)
        {
            // Same rule as above: a null model or any other IWorkspace implementation throws
            // ArgumentException.
            if (!(model is WorkspaceViewModel))
            {
                throw new ArgumentException("IWorkspace instance must be of type WorkspaceViewModel");
            }

            return model as WorkspaceViewModel;
        }
    }
}
