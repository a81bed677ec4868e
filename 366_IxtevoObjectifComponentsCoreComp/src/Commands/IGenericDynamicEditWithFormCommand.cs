/*
 * Declares a generic command that checks a context and builds an edit command, either with or
 * without a specific form entity.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;

	public interface IGenericDynamicEditWithFormCommand : IGenericDynamicViewModelCommandExtension
	{
		IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId);
		IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId, EntityId formEntityId);
		bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId);
	}
}
