using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Create an <see cref="ExtensionCommandViewModel"/> with <see cref="ExtensionCommandDialogModel"/> by <see cref="ConfigurableCommandsPaneModel"/>
	/// </summary>
	[CommandPosition(200)]
	public class ConfigurableCommandsPaneCreateExtensionCommand : CreateViewWithDialogCmd<ConfigurableCommandsPaneModel, ExtensionCommandDialogModel, ExtensionCommandViewModel>, IConfigurableCommandsPaneCreateCommand
	{
		/// <summary>
		/// Constructor <see cref="ConfigurableCommandsPaneCreateExtensionCommand"/> class.
		/// </summary>
		public ConfigurableCommandsPaneCreateExtensionCommand() : base("ExtensionCommands")
		{

		}

		/// <summary>
		/// Executes the command with Command Dialog.
		/// </summary>
		/// <param name="contextViewModel">The ConfigurableCommandsPaneModel from which the command originates.</param>
		/// <param name="contextView">The View from which the <paramref name="contextViewModel"/> originates.</param>
		public override void Execute(ConfigurableCommandsPaneModel contextViewModel, object contextView)
		{
			// A fresh dialog model is initialised under the pane to the configured query depth.
			// Saving it later inserts it into the pane's "ExtensionCommands" collection, which
			// matches the name passed to the base constructor.
			var dialog = ViewModelService.InitViewModel<ExtensionCommandDialogModel>(contextViewModel, DialogModelQueryDepth);
            ViewModelService.ViewService.ShowDialog(dialog, contextView);
        }
	}
}
