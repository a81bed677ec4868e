/*
 * Exposes the wrapped generic command, whose type IsDefaultCommand inspects for its attribute.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
	using RiaFramework.RiaViewModel.Commands;

	public interface IGenericCommandWrapper
	{
		GenericViewModelCommand WrappedCommand { get; }
	}
}
