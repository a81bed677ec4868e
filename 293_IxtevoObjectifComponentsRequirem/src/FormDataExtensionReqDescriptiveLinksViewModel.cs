/*
 * Holds the descriptive-links dialog view model as the single child of a form data extension and
 * maps it to and from FormDataExtensionReqDescriptiveLinksViewData. On load, CopyFromViewData
 * creates or reuses the dialog through ViewModelFactory and assigns it through the setter. It then
 * decides whether the dialog is read-only from its revision state and the write access of its
 * entity. GetChildren and AddChild expose and restore the same child for tree traversal, while the
 * property setter keeps parent link, validation and change notification in step.
 */
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(FormDataExtensionReqDescriptiveLinksViewData))]
	public class FormDataExtensionReqDescriptiveLinksViewModel : FormDataExtensionViewModel
	{
		#region Fields

		RequirementDialogReqDescriptiveLinksViewModel _requirementDialogReqDescriptiveLinksView;

		#endregion Fields
		#region Override Methods

		protected override void Validate()
		{
			// Base rules run before the dialog property check.
			base.Validate();
			ValidateRequirementDialogReqDescriptiveLinksView();
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			var data = (FormDataExtensionReqDescriptiveLinksViewData)viewData;
			// Null dialog data clears the property; otherwise the dialog is fetched or created
			// with this extension as owner and passed through the setter.
			RequirementDialogReqDescriptiveLinksView = data.RequirementDialogReqDescriptiveLinksView != null
				? ViewModelFactory.GetOrCreate<RequirementDialogReqDescriptiveLinksViewModel>(this, data.RequirementDialogReqDescriptiveLinksView)
				: null;
			// The read-only rule needs the dialog's EntityId; with no dialog or no id, IsReadOnly
			// keeps whatever value it already had.
			if (RequirementDialogReqDescriptiveLinksView?.EntityId != null)
			{
				// Revision views are always read-only; otherwise the dialog is editable only when
				// its entity grants write access. For example, a current view whose entity lacks
				// write access ends up read-only.
				RequirementDialogReqDescriptiveLinksView.IsReadOnly = RequirementDialogReqDescriptiveLinksView.IsRevisionViewModel || !RequirementDialogReqDescriptiveLinksView.EntityId.HasWriteAccessKind();
			}
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			var data = (FormDataExtensionReqDescriptiveLinksViewData)viewData;
			// The dialog serialises itself; an absent dialog is written as null.
			data.RequirementDialogReqDescriptiveLinksView = RequirementDialogReqDescriptiveLinksView != null
				? RequirementDialogReqDescriptiveLinksView.GetViewData<RequirementDialogReqDescriptiveLinksViewData>()
				: null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return (EntityId);
			}
			foreach (var entityId in base.GetObservedEntityIds())
			{
				yield return entityId;
			}
		}
		#endregion Override Methods

		#region Properties

		public RequirementDialogReqDescriptiveLinksViewModel RequirementDialogReqDescriptiveLinksView
		{
			get => _requirementDialogReqDescriptiveLinksView;
			set
			{
				// Same-instance assignments are ignored entirely, so no reparenting, validation or
				// change event happens.
				if (!ReferenceEquals(_requirementDialogReqDescriptiveLinksView, value))
				{
					_requirementDialogReqDescriptiveLinksView = value;
					if (_requirementDialogReqDescriptiveLinksView != null)
					{
						_requirementDialogReqDescriptiveLinksView.SetParentViewModel(this);
					}
					Validate();
					this.FirePropertyChanged(nameof(RequirementDialogReqDescriptiveLinksView));
				}
			}
		}
		#endregion Properties
		#region ValidateMethods
		void ValidateRequirementDialogReqDescriptiveLinksView()
		{
			string validationError = null;
			SetValidationError(nameof(RequirementDialogReqDescriptiveLinksView), validationError);
		}
		#endregion ValidateMethods
		#region Get/AddChild Methods
		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_requirementDialogReqDescriptiveLinksView);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(RequirementDialogReqDescriptiveLinksView))
			{
				// Assigned to the field rather than the property, so neither Validate nor the
				// change event fires while the tree is rebuilt.
				_requirementDialogReqDescriptiveLinksView = (RequirementDialogReqDescriptiveLinksViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}
		#endregion Get/AddChild Methods
	}
}
