using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Ixtevo.Objectif.Components.CoreComponent;
using CoreViewServices = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels.Commands
{
	/// <summary>
	/// ObjectifTaskConfigurationViewDeleteCommand is called when the Delete command is invoked for an ObjectifTaskConfigurationViewModel (generally selecting Delete from the right click context menu).
	/// </summary>
	[CommandPosition(2200)]
	public class ObjectifTaskConfigurationViewDeleteCommand : DeleteViewCmd<ObjectifTaskConfigurationViewModel>
	{
		#region Virtual/Overridable Methods
		protected override bool GetExecuteAsync(ObjectifTaskConfigurationViewModel contextViewModel)
		{
			return base.GetExecuteAsync(contextViewModel);
		}

		public override bool CanExecute(ObjectifTaskConfigurationViewModel contextViewModel)
		{
			return base.CanExecute(contextViewModel);
		}

		/// <summary>
		/// Caption comes straight from localization with no fallback.
		/// </summary>
		protected override string GetConfirmCaption(ObjectifTaskConfigurationViewModel contextViewModel, object contextView)
		{
			return CoreViewServices.LocalizationService.Localize("ObjectifTaskConfigurationViewDeleteCommand_ConfirmCaption");
		}

		/// <summary>
		/// A result starting with "@" means the key has no translation, so an English question is
		/// used instead; {0} becomes the configuration's Name.
		/// </summary>
		protected override string GetConfirmQuestion(ObjectifTaskConfigurationViewModel contextViewModel, object contextView)
		{
			string message = CoreViewServices.LocalizationService.Localize("ObjectifTaskConfigurationViewDeleteCommand_ConfirmQuestion");
			if (message.StartsWith("@"))
			{
				message = "Are you sure you want to delete {0}?";
			}
			// The localized text must hold at most one placeholder, {0}; a higher index makes
			// string.Format throw.
			return string.Format(message, contextViewModel.Name);
		}

		#endregion

		#region Overrided Methods

		/// <summary>
		/// Executes the delete command of the view model after the confirmation dialog.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="contextView">The context view.</param>
		public override void Execute(ObjectifTaskConfigurationViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		#endregion
	}
}
