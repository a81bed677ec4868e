/*
 * Opens the dialog listing the diagrams that relate to an entity. It forwards to the shared
 * OpenDiagramsService with this component's model service id and the "FindDiagrams" operation.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Services
{
	public static class BlockOpenDiagramsService
	{
		public const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockGotoDiagramsService";

		public const string OPERATION_ID = "FindDiagrams";

		/// <summary>
		/// The two constants are fixed, so only the context view model and the entity id vary
		/// between calls.
		/// </summary>
		public static SelectDiagramsDialogModel QueryDialog(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor)
		{
			return OpenDiagramsService.QueryDialog(contextViewModel, entityIdToFindDiagramsFor, MODEL_SERVICE_ID, OPERATION_ID);
		}
	}
}
