/*
 * Read-access source file command at position 1300 whose Execute and StartProcessThread have empty
 * bodies. StartProcess runs an executable without a shell or window, redirects its standard output
 * and forwards each line to the shared OutputProvider as it is read.
 */
using System.Diagnostics;
using System.IO;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class SourceFileViewBuildSetupCommand : ViewModelCommand<SourceFileViewModel>
	{
		public override void Execute(SourceFileViewModel contextViewModel, object contextView)
		{
		}

		private void StartProcessThread(SourceFileViewModel contextViewModel)
		{
		}

		private void StartProcess(string exe, string parameter)
		{
			ProcessStartInfo myProcessStartInfo = new ProcessStartInfo(exe, parameter);
			myProcessStartInfo.RedirectStandardOutput = true;
			myProcessStartInfo.UseShellExecute = false;
			myProcessStartInfo.CreateNoWindow = true;


			// UseShellExecute must be false for output redirection to work; the loop below blocks
			// until the child process closes its output stream.
			Process myProcess = Process.Start(myProcessStartInfo);
			StreamReader myStreamReader = myProcess.StandardOutput;

			while (!myStreamReader.EndOfStream)
			{
				OutputProvider.Instance.AddMessage(myStreamReader.ReadLine());
			}
		}
	}
}
