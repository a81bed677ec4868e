/*
 * Declares a delete command for generalisation relationship links, plus a re-route command and a
 * delete command for generalisation set nodes. Their async flag, CanExecute and Execute overrides
 * all call the base implementation unchanged. Only the confirm caption and question add behaviour:
 * each asks LocalizationService for a key and falls back to built-in English text.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using System.Windows;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Delete command for generalisation relationship links, marked as a popup command at position
	/// 1000.
	/// </summary>
	[PopupCommand]
	[CommandPosition(1000)]
	public class GeneralisationRelationshipLinkViewDeleteSymbolCommand : DeleteViewCmd<GeneralisationRelationshipLinkViewModel>
	{
		protected override bool GetExecuteAsync(GeneralisationRelationshipLinkViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(GeneralisationRelationshipLinkViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// A localized result starting with "@" is swapped for the English caption; any other
		/// result is returned unchanged.
		/// </summary>
		protected override string GetConfirmCaption(GeneralisationRelationshipLinkViewModel contextViewModel, object contextView)
		{
			var result = LocalizationService.Localize("GeneralisationRelationshipLinkViewDeleteSymbolCommand_ConfirmCaption");
			if (result.StartsWith("@"))
			{
				result = "Remove element";
			}
			return result;
		}

		protected override string GetConfirmQuestion(GeneralisationRelationshipLinkViewModel contextViewModel, object contextView)
		{
			// Unlike the generalisation set version, this question is returned as-is, without
			// string.Format.
			var result = LocalizationService.Localize("GeneralisationRelationshipLinkViewDeleteSymbolCommand_ConfirmQuestion");
			if (result.StartsWith("@"))
			{
				result = "Are you sure you want to remove the generalisation relationship?";
			}
			return result;
		}

		public override void Execute(GeneralisationRelationshipLinkViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
	
	/// <summary>
	/// Re-route command for generalisation set nodes; both of its overrides simply call
	/// ReRouteNodeLinksCommand.
	/// </summary>
	public class GeneralisationSetNodeViewReRouteNodeLinksCommand : ReRouteNodeLinksCommand<GeneralisationSetNodeViewModel>
	{
		protected override bool GetExecuteAsync(GeneralisationSetNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override void Execute(GeneralisationSetNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
	
	/// <summary>
	/// Delete command for generalisation set nodes, marked as a popup command at position 900.
	/// </summary>
	[PopupCommand]
	[CommandPosition(900)]
	public class GeneralisationSetNodeViewDeleteSymbolCommand : DeleteViewCmd<GeneralisationSetNodeViewModel>
	{
		protected override bool GetExecuteAsync(GeneralisationSetNodeViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(GeneralisationSetNodeViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		protected override string GetConfirmCaption(GeneralisationSetNodeViewModel contextViewModel, object contextView)
		{
			var result = LocalizationService.Localize("GeneralisationSetNodeViewDeleteSymbolCommand_ConfirmCaption");
			if (result.StartsWith("@"))
			{
				result = "Remove element";
			}
			return result;
		}

		/// <summary>
		/// The chosen text, localized or fallback, goes through string.Format with the
		/// generalisation set's name as {0}. With the fallback and a set named Vehicles, the result
		/// is "Are you sure you want to remove Vehicles?". A localized text containing a stray
		/// brace would make string.Format throw FormatException.
		/// </summary>
		protected override string GetConfirmQuestion(GeneralisationSetNodeViewModel contextViewModel, object contextView)
		{
			var result = LocalizationService.Localize("GeneralisationSetNodeViewDeleteSymbolCommand_ConfirmQuestion");
			if (result.StartsWith("@"))
			{
				result = "Are you sure you want to remove {0}?";
			}
			return string.Format(result, contextViewModel.GeneralisationSet.Name);
		}

		public override void Execute(GeneralisationSetNodeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
