/*
 * Validation for the element-group dialog model: Validate calls one validator per property, and
 * each one records or clears the error under that property's name.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.LocalizationService;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    public partial class ElementGroupDialogModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
		/// <summary>
		/// Setters call this after each change; every validator runs, so errors for all properties
		/// are recomputed together.
		/// </summary>
		protected override void Validate()
		{
			ValidateContent();
			ValidateName();
			ValidateElement();
			ValidateGroupItems();
			ValidateIsReadOnly();
			ValidateSelectedGroupItem();
			ValidateTabPositionSettings();
			ValidateConstraint();
			ValidateElementGroupCriteria();
			ValidateAdditionalChildren();
		}

		private void ValidateContent()
		{
			string errorText = null;

			SetValidationError("Content", errorText);
		}

		private void ValidateName()
		{
			string errorText = null;

			// This is the only rule that can set an error: a null or empty Name gets a localized
			// message. For example, "" yields the message and "A" clears it.
			if (string.IsNullOrEmpty(_name)) 
			{ 
				errorText = Localize("GenericDialog_Validation_NameIsEmpty");
			}

			SetValidationError("Name", errorText);
		}

		private void ValidateElement()
		{
			string errorText = null;

			SetValidationError("Element", errorText);
		}
	}
}
