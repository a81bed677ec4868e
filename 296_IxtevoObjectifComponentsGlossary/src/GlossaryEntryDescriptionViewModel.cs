/*
 * Edit model for one glossary entry's name and rich description, mapped to
 * GlossaryEntryDescriptionViewData. Assigning a different Name or GlossaryEntryDescription
 * revalidates all three properties before raising PropertyChanged. CopyFromViewData and
 * CopyToViewData move both fields between the view data and the model. Only Name can fail
 * validation, and the model observes its own entity id once it has one.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels
{
	[ViewModel(typeof(GlossaryEntryDescriptionViewData))]
	public class GlossaryEntryDescriptionViewModel : ValidatingViewModel
	{
		public override bool IsAutoRefreshDisabled => true;


		private string _glossaryEntryDescription;
		private string _name;
		private bool _saveButtonIsEnabled;

		public string GlossaryEntryDescription
		{
			get => _glossaryEntryDescription;
			set
			{
				if (_glossaryEntryDescription != value)
				{
					_glossaryEntryDescription = value;
					// Validation runs after the field is stored, so the check sees the new value.
					Validate();
					FirePropertyChanged(nameof(GlossaryEntryDescription));
				}
			}
		}

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
				{
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		public bool SaveButtonIsEnabled
		{
			get => _saveButtonIsEnabled;
			set
			{
				if (value != _saveButtonIsEnabled)
				{
					_saveButtonIsEnabled = value;
					FirePropertyChanged(nameof(SaveButtonIsEnabled));
				}
			}
		}

		/// <summary>
		/// Each call recomputes all three errors, where a null message marks the property valid.
		/// </summary>
		protected override void Validate()
		{
			ValidateGlossaryEntryDescription();
			ValidateName();
			ValidateSaveButtonIsEnabled();
		}

		private void ValidateGlossaryEntryDescription()
		{
			// This always clears the error, so the description accepts any value, including null.
			var errorMessage = (string)null;

			SetValidationError(nameof(GlossaryEntryDescription), errorMessage);
		}

		private void ValidateName()
		{
			var errorMessage = (string)null;

			// For example, "" or "   " sets the error, while "A" clears it.
			if (string.IsNullOrWhiteSpace(_name))
			{
				errorMessage = "<Name> must not be null or empty.";
			}

			SetValidationError(nameof(Name), errorMessage);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (GlossaryEntryDescriptionViewData)viewData;
			GlossaryEntryDescription = castedViewData.GlossaryEntryDescription;
			// Both assignments go through the setters, so loading view data validates and raises
			// change notifications.
			Name = castedViewData.Name;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (GlossaryEntryDescriptionViewData)viewData;
			castedViewData.GlossaryEntryDescription = GlossaryEntryDescription;
			castedViewData.Name = Name;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// An unsaved model with a null EntityId observes nothing.
			if (EntityId != null)
				yield return EntityId;
		}

		private void ValidateSaveButtonIsEnabled()
		{
			// This always clears the error, so SaveButtonIsEnabled never carries a validation
			// error.
			var errorMesssage = (string)null;

			SetValidationError(nameof(SaveButtonIsEnabled), errorMesssage);
		}
	}
}
