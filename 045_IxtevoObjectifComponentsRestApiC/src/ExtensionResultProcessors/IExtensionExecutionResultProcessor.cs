using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RestApiComponent.ExtensionServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionResultProcessors
{
    /// <summary>
    /// Extension execution result processor that knows how to convert an Extension's result object to ViewData.
    /// </summary>
    public interface IExtensionExecutionResultProcessor
    {
        /// <summary>
        /// Checks if the given extension execution result can be processed
        /// </summary>
        /// <param name="extension">The extension which possibly returned this result object</param>
        /// <param name="extensionExecutionResult">The result object of the extension</param>
        /// <returns>true if the extension execution result can be processed by this processor</returns>
        bool CanProcess(Extension extension, ExtensionExecutionResult extensionExecutionResult);

        /// <summary>
        /// Tries to process the specified Extension execution result.
        /// </summary>
        /// <param name="session">The session under which the extension is executed</param>
        /// <param name="contextEntity">The context entity on which the extension will be executed</param>
        /// <param name="extension">The extension which possibly returned this result object</param>
        /// <param name="extensionExecutionResult">The result object of the extension</param>
        /// <param name="remoteService">The remote service on which the Extension will be executed.</param>
        /// <returns>The processed output, or null, if the processor cannot handle the given result object</returns>
        ViewData ProcessResult(RiaSession session, object contextEntity, Extension extension, ExtensionExecutionResult extensionExecutionResult,
            ExtensionServiceApi remoteService);
    }
}
