/*
 * Holds the single name edited in a rename dialog and copies it to and from a
 * RenameElementViewData. It reports an empty name as a localized validation error, which is
 * recomputed whenever the name changes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(RenameElementViewData))]
	public class RenameElementViewModel : ValidatingViewModel
	{
		#region ElementName

		private string _elementName;

		public string ElementName
		{
			get { return _elementName; }
			set
			{
				if (_elementName != value)
				{
					var oldValue = _elementName;
					_elementName = value;
					Validate();
					FirePropertyChanged(nameof(ElementName));
				}
			}
		}
		#endregion ElementName

		protected override void Validate()
		{
			ValidateElementName();
		}

		private void ValidateElementName()
		{
			string errorMessage = null;
			// Both null and "" produce the localized message. A whitespace-only name such as " "
			// passes, because only IsNullOrEmpty is tested.
			if (string.IsNullOrEmpty(_elementName))
			{
				errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError(nameof(ElementName), errorMessage);
		}

		/// <summary>
		/// The name goes through its setter, so loading data also re-runs validation.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var typedViewData = (RenameElementViewData)viewData;
			ElementName = typedViewData.ElementName;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			((RenameElementViewData)viewData).ElementName = ElementName;
		}
		
		/// <summary>
		/// Only the model's own id is reported, and only when it is not null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}
	}
}
