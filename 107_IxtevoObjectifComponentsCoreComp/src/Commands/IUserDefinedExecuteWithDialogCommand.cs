using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// A user-defined command that asks for its input in a dialog; QueryDialog gives null when no
	/// dialog is needed.
	/// </summary>
	public interface IUserDefinedExecuteWithDialogCommand : IUserDefinedViewModelCommand
	{
		ViewModel QueryDialog(ViewModel contextViewModel);
	}
}
