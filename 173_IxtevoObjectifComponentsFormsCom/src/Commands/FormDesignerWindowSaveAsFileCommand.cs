/*
 * Exports the designer window's layout XML to a file the user picks. The window name is the
 * suggested file name, and the save dialog is filtered to XML. When the user confirms, the layout
 * string is encoded as UTF-8 and written on a background task. Each inner exception of a failed
 * write goes to the error provider.
 */
#pragma warning disable

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRight(global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Read)]
	[global::Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPosition(1700)]
	public class FormDesignerWindowSaveAsFileCommand : global::Ixtevo.RiaFramework.RiaViewModel.Commands.ViewModelCommand<global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerWindowModel>
	{
		public override void Execute(global::Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormDesignerWindowModel contextViewModel, object contextView)
		{
			try
			{
				contextViewModel.IsWorking = true;
				var filePath = contextViewModel.Name;
				if (global::Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.ApplicationService.ShowSaveFileDialog("XML file | *.xml", ref filePath))
				{
					// The write runs off the calling thread, and the continuation runs whether the
					// task completed or faulted.
					global::System.Threading.Tasks.Task.Factory.StartNew(
						() =>
						{
							// FileMode.Create replaces the content of an existing file at the
							// chosen path instead of appending to it.
							using (var fileStream = new global::System.IO.FileStream(filePath, global::System.IO.FileMode.Create))
							{
								var layoutAsXml = new global::System.Text.UTF8Encoding(true).GetBytes(contextViewModel.LayoutAsXml);
								fileStream.Write(layoutAsXml, 0, layoutAsXml.Length);
								fileStream.Close();
							}
						})
						.ContinueWith((task) =>
						{
							// Write errors are reported through the error provider, as the save
							// command does, so that they reach the user.
							if (task.IsFaulted && task.Exception != null)
							{
								foreach (var exception in task.Exception.InnerExceptions)
								{
									global::Ixtevo.RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(exception);
								}
							}
						});
				}
			}
			finally
			{
				contextViewModel.IsWorking = false;
			}
		}
	}
}
#pragma warning restore
