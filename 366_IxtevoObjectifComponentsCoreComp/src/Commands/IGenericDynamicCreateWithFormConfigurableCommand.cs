/*
 * Declares a configurable generic command that builds a create command for a form entity, taking
 * an extra alternative localization string.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;

	public interface IGenericDynamicCreateWithFormConfigurableCommand : IConfigurableCommand,
		IGenericDynamicViewModelCommandExtension
	{
		IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId,
			EntityId formEntityId, string alternativeLocalization);
	}
}
