/*
 * Declares the settable state a REST API synchronization dialog model exposes: an application
 * string, a status text, three outcome flags and a nested import log dialog model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Interfaces {
    public interface IRestApiSynchronizationDialogModel {
        string Application { get; set; }
        string OperationStatus { get; set; }
        bool OperationSucceeded { get; set; }
        bool OperationSucceededWithWarnings { get; set; }
        bool OperationFailed { get; set; }
        ImportLogDialogModel SynchronizationLogDialog { get; set; }
    }
}
