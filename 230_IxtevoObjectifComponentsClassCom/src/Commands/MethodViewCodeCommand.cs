using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Services;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageClient;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	/// <summary>
	/// Command MethodViewCodeCommand.
	/// </summary>
	[CommandPosition(400)]
	public class MethodViewCodeCommand : UpdateViewWithDialogCmd<MethodViewModel, MethodCodeDialogModel>
	{
		#region Public Methods

		/// <summary>
		/// Executes the command directly.
		/// </summary>
		/// <param name="contextViewModel">The viewmodel</param>
		/// <param name="contextView">UI-Element, von dem ausgehend die Form bestimmt wird, mit der benachrichtigende Dialoge erscheinen</param>
		public override void Execute(MethodViewModel contextViewModel, object contextView)
		{
			// All of the behaviour comes from the base dialog command; this override adds nothing
			// to it.
			base.Execute(contextViewModel, contextView);
		}

		#endregion
	}
}
