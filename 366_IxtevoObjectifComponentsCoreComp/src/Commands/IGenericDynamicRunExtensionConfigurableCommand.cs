/*
 * Declares a configurable generic command that builds a dynamic command running a given extension
 * entity, with an optional extension name.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;
	using RiaFramework.RiaViewModel.Commands;

	public interface IGenericDynamicRunExtensionConfigurableCommand : IConfigurableCommand, IGenericDynamicViewModelCommandExtension
	{
		DynamicViewModelCommand GetExtensionCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId extensionId, string extensionName = null);
	}
}
