/*
 * Declares a configurable generic command that builds a dynamic command for a given AI assistant
 * entity, from a view model and deviance context, with an optional display name.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;

	public interface IGenericDynamicAiAssistantConfigurableCommand : IConfigurableCommand, IGenericDynamicViewModelCommandExtension
	{
		DynamicViewModelCommand GetConfigurableAiAssistantCommand(ViewModel contextViewModel, EntityId devianceEntityId,
			EntityId configurableAiAssistantId, string configurableAiAssistantName = null);
	}
}
