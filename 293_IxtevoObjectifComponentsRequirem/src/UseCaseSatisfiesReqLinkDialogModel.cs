/*
 * Wraps a single SatisfiesReqRshipDialogModel as this dialog's SemanticElement and copies it to
 * and from UseCaseSatisfiesReqLinkDialogData. The child can arrive through the setter, through
 * AddChild, or through CopyFromViewData, and each non-null child is parented to this dialog. The
 * read-only state is taken from the child rather than stored here.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// The dialog model for the UseCaseSatisfiesReqLinkDialog
	/// </summary>
	[ViewModel(typeof(UseCaseSatisfiesReqLinkDialogData))]
	public class UseCaseSatisfiesReqLinkDialogModel : ValidatingViewModel
	{
		#region Fields

		private SatisfiesReqRshipDialogModel _semanticElement;

		#endregion //Fields

		#region Construction

		/// <summary>
		/// Creates a new instance of the UseCaseSatisfiesReqLinkDialogModel class.
		/// </summary>
		public UseCaseSatisfiesReqLinkDialogModel()
		{
		}

		#endregion //Construction

		#region Properties

		public SatisfiesReqRshipDialogModel SemanticElement
		{
			get
			{
				return _semanticElement;
			}
			set
			{
				// Reference comparison; a new non-null instance is parented to this dialog before
				// validation and notification, and null clears it.
				if (_semanticElement != value)
				{
					_semanticElement = value;
					if (_semanticElement != null)
					{
						_semanticElement.SetParentViewModel(this);
					}
					Validate();
					FirePropertyChanged("SemanticElement");
				}
			}
		}

		public bool IsReadOnly
		{
			// Computed on each read, with no backing field: it is false when there is no
			// SemanticElement, and otherwise follows the child's IsReadOnly.
			get { return SemanticElement != null && SemanticElement.IsReadOnly; }
		}

		#endregion //Properties

		#region Validation

		/// <summary>
		/// Validates the current instance.
		/// </summary>
		protected override void Validate()
		{
			ValidateSemanticElement();
		}

		private void ValidateSemanticElement()
		{
			string validationErrorMessage = null;
			SetValidationError("SemanticElement", validationErrorMessage);
		}

		#endregion //Validation

		#region ViewModel implementation

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_semanticElement);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "SemanticElement")
			{
				// Sets the field directly instead of using the setter, so this path neither
				// validates nor raises a SemanticElement notification.
				_semanticElement = (SatisfiesReqRshipDialogModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (UseCaseSatisfiesReqLinkDialogData)viewData;
			// A null SemanticElement in the data clears the child; otherwise GetOrCreate supplies
			// the model for that view data, and the setter parents it.
			SemanticElement = data.SemanticElement != null ? ViewModelFactory.GetOrCreate<SatisfiesReqRshipDialogModel>(this, data.SemanticElement) : null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (UseCaseSatisfiesReqLinkDialogData)viewData;
			// Writes back the child's own view data, or null when there is no child.
			data.SemanticElement = SemanticElement != null ? SemanticElement.GetViewData<SatisfiesReqRshipDialogData>() : null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		#endregion ViewModel implementation
	}
}
