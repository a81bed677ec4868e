using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	/// <summary>
	/// View model for the stakeholder correlation link dialog, wrapping one nested relationship
	/// dialog model as its semantic element.
	/// </summary>
	[ViewModel(typeof(StakeholderCorrelationLinkDialogData))]
	public class StakeholderCorrelationLinkDialogModel : ValidatingViewModel {
		public StakeholderCorrelationLinkDialogModel() {
		}
		protected override void Validate() {
			ValidateSemanticElement();
			ValidateIsReadOnly();
		}
		/// <summary>
		/// The error is always null, so this property never reports a validation error, but the
		/// call still clears any error set earlier.
		/// </summary>
		private void ValidateSemanticElement() {
			string validationError = null;

			SetValidationError("SemanticElement", validationError);
		}

		StakeholderCorrelationRshipDialogModel _semanticElement;
		public StakeholderCorrelationRshipDialogModel SemanticElement {
			get {
				return _semanticElement;
			}
			set {
				// Reference comparison, so assigning the same instance again neither revalidates
				// nor raises a change notification.
				if (_semanticElement != value) {
					_semanticElement = value;
					// Null is allowed and clears the child; a non-null child is reparented to this
					// dialog before validation runs.
					_semanticElement?.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("SemanticElement");
				}
			}
		}

		protected override List<ViewModel> GetChildren() => base.GetChildren()
			.And(_semanticElement);



		/// <summary>
		/// Used while rebuilding the tree; it assigns the field directly, so no validation or
		/// change notification fires here.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "SemanticElement":
					_semanticElement = (StakeholderCorrelationRshipDialogModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			// Every child is reparented here, including those handed to the base class.
			childViewModel.SetParentViewModel(this);
		}



		protected override void CopyFromViewData(ViewData viewData) {
			var data = (StakeholderCorrelationLinkDialogData)viewData;
			// A missing semantic element in the data becomes null instead of an empty child model.
			SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<StakeholderCorrelationRshipDialogModel>(this, data.SemanticElement) : null;
		}

		protected override void CopyToViewData(ViewData viewData) {
			((StakeholderCorrelationLinkDialogData)viewData).SemanticElement = SemanticElement?.GetViewData<StakeholderCorrelationRshipDialogData>();
		}



		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
		}

		bool _isReadOnly;

		public bool IsReadOnly {
			get {
				return _isReadOnly;
			}
			set {
				if (_isReadOnly != value) {
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}

		private void ValidateIsReadOnly() {
			string validationError = null;

			SetValidationError("IsReadOnly", validationError);
		}
	}
}
