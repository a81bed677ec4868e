/*
 * Represents one project group row in the pattern view group dialog: a name plus IsInPattern and
 * IsChecked flags, copied to and from PatternViewGroupDialogProjectGroupViewData. The two flag
 * setters validate and notify only on a real change. The Name setter is internal and only
 * notifies. PatternViewGroupDialogModel listens to IsChecked on these rows to keep its "show for
 * all" toggle and selection validity current.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels
{
	[Ixtevo.RiaFramework.RiaViewModel.ViewModelAttribute(typeof(Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupDialogProjectGroupViewData))]
	public class PatternViewGroupDialogProjectGroupViewModel : ValidatingViewModel
	{
		private string _name;
		public string Name
		{
			get { return _name; }
			// The internal setter means only code in the same assembly can rename a row, for
			// example CopyFromViewData.
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		private bool _isInPattern;
		public bool IsInPattern
		{
			get { return _isInPattern; }
			set
			{
				if (_isInPattern != value)
				{
					var oldValue = _isInPattern;
					_isInPattern = value;
					Validate();
					FirePropertyChanged("IsInPattern");
				}
			}
		}

		private bool _isChecked;
		public bool IsChecked
		{
			get { return _isChecked; }
			set
			{
				// An equal value returns early, so the parent dialog gets no IsChecked event and
				// does not recompute its toggle.
				if (_isChecked != value)
				{
					var oldValue = _isChecked;
					_isChecked = value;
					Validate();
					// This notification is the event that
					// PatternViewGroupDialogModel.ProjectGroup_PropertyChanged handles. It fires
					// after Validate.
					FirePropertyChanged("IsChecked");
				}
			}
		}

		public PatternViewGroupDialogProjectGroupViewModel()
		{
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateIsInPattern();
			ValidateIsChecked();
		}

		private void ValidateName()
		{
			string errorText = null;

			SetValidationError("Name", errorText);
		}

		private void ValidateIsInPattern()
		{
			string errorText = null;

			SetValidationError("IsInPattern", errorText);
		}

		/// <summary>
		/// errorText stays null, so the check clears any IsChecked error.
		/// </summary>
		private void ValidateIsChecked()
		{
			string errorText = null;

			SetValidationError("IsChecked", errorText);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (PatternViewGroupDialogProjectGroupViewData)viewData;
			Name = data.Name;
			IsInPattern = data.IsInPattern;
			// Each assignment goes through its setter, so only values that differ from the current
			// ones validate and notify.
			IsChecked = data.IsChecked;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (PatternViewGroupDialogProjectGroupViewData)viewData;
			data.Name = Name;
			data.IsChecked = IsChecked;
			data.IsInPattern = IsInPattern;
		}

		/// <summary>
		/// Yields at most one id, the row's own EntityId.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if ((EntityId != null))
			{
				yield return EntityId;
			}
		}	}
}
