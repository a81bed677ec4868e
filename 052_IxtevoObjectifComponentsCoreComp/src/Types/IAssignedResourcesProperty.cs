/*
 * String ids for a query dialog and a save dialog, each given as a model service id and an
 * operation id, plus a context id.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types
{
    public interface IAssignedResourcesProperty
    {
        string QueryDialogModelServiceId { get; set; }

        string QueryDialogOperationId { get; set; }

        string ContextId { get; set; }

        string SaveDialogModelServiceId { get; set; }

        string SaveDialogOperationId { get; set; }
    }
}
