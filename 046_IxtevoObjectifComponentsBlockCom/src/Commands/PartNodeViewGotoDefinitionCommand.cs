/*
 * Runs a go-to-definition query for a part node through the core BrowserService; the command
 * requires read access. Both Execute overloads pass the service id and operation named by the
 * properties to GotoDefinitionService, and each asks to refresh only the part node. The view
 * overload takes its async flag from GetExecuteAsync. The other overload passes the part's
 * SemanticElementId with the caller's flag and returns the view model produced by
 * QueryContextBrowser.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(1500)]
	[PopupCommand( 1 )]
	[CommandRequiredAccessRight( AccessKind.Read )]
	public class PartNodeViewGotoDefinitionCommand: ExecuteCmd<PartNodeViewModel>
	{
		#region [ Properties ]

		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		protected override string OperationId => "QueryBrowserForGotoSemanticElementOfDiagramNode";

		#endregion

		#region [ Methods ]

		/// <summary>
		/// A new list is built on each call, holding only the clicked part node.
		/// </summary>
		protected override List<ViewModel> GetViewModelsToRefresh( PartNodeViewModel contextViewModel )
		{
			return new List<ViewModel>
			{
				contextViewModel
			};
		}

		protected override bool GetExecuteAsync( PartNodeViewModel contextViewModel )
		{
			return base.GetExecuteAsync( contextViewModel );
		}

		#endregion

		#region [ Overrides ]

		public override void Execute( PartNodeViewModel contextViewModel, object contextView )
		{
			// The async flag comes from GetExecuteAsync, which here only returns the base class's
			// choice.
			GotoDefinitionService.GotoDefinition( contextViewModel, ModelServiceId, OperationId,
				GetViewModelsToRefresh( contextViewModel ), GetExecuteAsync( contextViewModel ) );
		}

		public override ViewModel Execute( PartNodeViewModel contextViewModel, bool executeAsync )
		{
			// The semantic element id is passed explicitly, and the caller's executeAsync flag is
			// used instead of GetExecuteAsync.
			return GotoDefinitionService.QueryContextBrowser( contextViewModel, contextViewModel.SemanticElementId, ModelServiceId, OperationId, GetViewModelsToRefresh( contextViewModel ), executeAsync );
		}

		#endregion
	}
}
