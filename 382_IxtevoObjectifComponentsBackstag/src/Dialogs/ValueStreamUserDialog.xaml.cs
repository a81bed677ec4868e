/*
 * Handles a user checkbox in the value stream user dialog. Checking a user who matches an
 * available user but has no availability records asks for confirmation, then creates a default
 * availability or unchecks the user, and recalculates replaced working time. Unchecking does
 * nothing here.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
	/// <summary>
	/// Interaction logic for ValueStreamUserDialog.xaml
	/// </summary>
	public partial class ValueStreamUserDialog
	{
		#region Construction and Destruction

		/// <summary>
		/// Initializes a new instance of the <see cref="ValueStreamUserDialog"/> class.
		/// </summary>
		public ValueStreamUserDialog()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Implementation

		private void OnResourceSelectionChanged(object sender, RoutedEventArgs e)
		{
			var userCheckBox = sender as CheckBox;

			if (userCheckBox == null)
			{
				return;
			}

			var selectedUser = userCheckBox.DataContext as ValueStreamUserDialogProjectUserViewModel;

			var mainModel = this.DataContext as ValueStreamUserDialogModel;

			if (mainModel == null || selectedUser == null)
			{
				return;
			}

			if (userCheckBox.IsChecked.GetValueOrDefault())
			{
				// Users are matched by UserId.Id; with no match the handler returns without
				// recalculating.
				var availableUser = mainModel.AvailableUsers.FirstOrDefault(rpu => rpu.UserId.Id == selectedUser.UserId.Id);

				if (availableUser == null)
				{
					return;
				}

				// An existing availability collection, even an empty one, means no prompt and no
				// recalculation.
				if (selectedUser.ProjectUserAvailabilities != null)
				{
					return;
				}

				string questionMessage = LocalizationService.Localize("ValueStreamUserDialog_Msg_UserNotAvailableAssignAnyway");

				if (ViewModelService.ViewService.Confirm(questionMessage, this.Title, this))
				{
					ValueStreamUserDialogHelper.CreateDefaultProjectUserAvailability(mainModel, selectedUser,
																					 availableUser, true, false);
				}
				else
				{
					// Declining reverts the selection on the view model rather than on the
					// checkbox itself.
					selectedUser.IsSelected = false;
				}

				// Recalculated after either answer to the prompt, but not after the early returns
				// above.
				mainModel.CalculateReplacedWorkingTimeForUsers();
			}
		}

		#endregion
	}
}
