/*
 * Holds the fully qualified entity type names that decide which entities the component's commands
 * are offered for, and the server service and operation ids those commands call. Each operation id
 * is sent together with the UseCaseExtensionService name.
 */
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    /// <summary>
    /// The entity type names the component's commands are offered for and the server service and
    /// operations they call (ModelActivityServices' UseCaseExtensionService).
    /// </summary>
    public static class ModelActivityViewComponentConstants
    {
        /// <summary>
        /// The type names must match the server's full names character for character, since a plain
        /// string is all that is compared.
        /// </summary>
        public const string ActivityEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivity";
        public const string ActivityElementEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement";
        public const string ActivityDiagramEntityTypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram";
        public const string UseCaseEntityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";

        /// <summary>
        /// Used as the model service id argument of the operation calls, so a renamed server class
        /// needs this value changed too.
        /// </summary>
        public const string UseCaseExtensionService = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.UseCaseExtensionService";
        public const string AssignUseCaseByActivityDiagramsOperationId = "AssignUseCaseByActivityDiagrams";
        public const string QueryBrowserForActivityDialogAssignmentOperationId = "QueryBrowserForActivityDialogAssignment";
    }
}
