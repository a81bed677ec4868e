using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands
{
	/// <summary>
	/// A configurable command that runs as a plain view model command on the chosen context element
	/// (CanExecute, then Execute with the element and the view).
	/// </summary>
	public interface IGenericConfigurableCommand : IConfigurableCommand, IViewModelCommand
	{
	}
}
