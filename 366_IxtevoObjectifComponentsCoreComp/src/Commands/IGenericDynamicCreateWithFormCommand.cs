/*
 * Declares a generic command that can check whether a context suits it and build a command that
 * creates something using a given form entity.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	using RiaFramework.RiaViewData;
	using RiaFramework.RiaViewModel;

	public interface IGenericDynamicCreateWithFormCommand : IGenericDynamicViewModelCommandExtension
	{
		bool IsCreateArtifact { get; }

		IViewModelCommand GetDefaultCommand(ViewModel contextViewModel, EntityId devianceEntityId,
			EntityId formEntityId);

		bool IsValidContext(ViewModel contextViewModel, EntityId devianceEntityId);
	}
}
