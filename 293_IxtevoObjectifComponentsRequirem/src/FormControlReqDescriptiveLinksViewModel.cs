/*
 * Wraps a labelled form control around one optional child view model, the descriptive-links data
 * extension, and keeps it in step with FormControlReqDescriptiveLinksViewData. CopyFromViewData
 * gets the child from ViewModelFactory and assigns it through the property setter, which reparents
 * it, revalidates and raises a change. CopyToViewData does the reverse by asking the child for its
 * own view data. GetChildren and AddChild expose and restore the same child so the tree can be
 * walked and rebuilt. The overrides at the end fix the default label side, the offered label
 * properties and the stretching.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	/// <summary>
	/// Custom control type for RequirementsDescriptiveLinks
	/// </summary>
	[ViewModel(typeof(FormControlReqDescriptiveLinksViewData))]
	public class FormControlReqDescriptiveLinksViewModel : FormControlLabeledViewModel, IFormCustomControlViewModel
	{
		#region Fields

		/// <summary>
		/// Backing field for the extension child; AddChild writes it directly, bypassing the
		/// setter's validation and change notification.
		/// </summary>
		FormDataExtensionReqDescriptiveLinksViewModel _reqDescriptiveLinksDataExtension;

		#endregion Fields

		#region Properties

		public FormDataExtensionReqDescriptiveLinksViewModel ReqDescriptiveLinksDataExtension
		{
			get => _reqDescriptiveLinksDataExtension;
			set
			{
				// Reference comparison, so assigning the same instance again does nothing: no
				// reparenting, no Validate, no change event.
				if (!ReferenceEquals(_reqDescriptiveLinksDataExtension, value))
				{
					_reqDescriptiveLinksDataExtension = value;
					// A null value is stored without reparenting, but Validate and the change
					// event still run for it.
					if (_reqDescriptiveLinksDataExtension != null)
					{
						_reqDescriptiveLinksDataExtension.SetParentViewModel(this);
					}
					Validate();
					this.FirePropertyChanged(nameof(ReqDescriptiveLinksDataExtension));
				}
			}
		}
		#endregion Properties
		#region Override Methods

		protected override void Validate()
		{
			// Base rules run first, then the check for the extension property.
			base.Validate();
			ValidateReqDescriptiveLinksDataExtension();
		}

		void ValidateReqDescriptiveLinksDataExtension()
		{
			string validationError = null;
			SetValidationError(nameof(ReqDescriptiveLinksDataExtension), validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.Add(_reqDescriptiveLinksDataExtension);
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(ReqDescriptiveLinksDataExtension))
			{
				// Restored straight into the field, so no Validate or PropertyChanged is raised
				// here; reparenting happens below for both branches.
				_reqDescriptiveLinksDataExtension = (FormDataExtensionReqDescriptiveLinksViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			var data = (FormControlReqDescriptiveLinksViewData)viewData;
			// A null extension in the view data clears the property; otherwise GetOrCreate is
			// given this control as owner, and the assignment goes through the setter so the child
			// is reparented, revalidated and announced.
			ReqDescriptiveLinksDataExtension = data.ReqDescriptiveLinksDataExtension != null
				? ViewModelFactory.GetOrCreate<FormDataExtensionReqDescriptiveLinksViewModel>(this, data.ReqDescriptiveLinksDataExtension)
				: null;
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			var data = (FormControlReqDescriptiveLinksViewData)viewData;
			// The child serialises itself through its own GetViewData; a missing child is written
			// as null.
			data.ReqDescriptiveLinksDataExtension = ReqDescriptiveLinksDataExtension != null
				? ReqDescriptiveLinksDataExtension.GetViewData<FormDataExtensionReqDescriptiveLinksViewData>()
				: null;
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields its own id first when set, then every id the base class yields.
			if (EntityId != null)
			{
				yield return (EntityId);
			}
			foreach (var entityId in base.GetObservedEntityIds())
			{
				yield return entityId;
			}
		}

		///<inheritdoc cref="FormControlViewModel.GetInitialVisibleLabel"/>
		public override LabelLocationKind? GetInitialVisibleLabel => LabelLocationKind.Left;

		///<inheritdoc cref="FormControlLabeledViewModel.FrequentlyUsedCollectionProperties"/>
		public override List<string> FrequentlyUsedCollectionProperties => new List<String>
		{
			"Labels.Left",
			"Labels.Top"
		};

		///<inheritdoc cref="FormControlLabeledViewModel.DefaultPropertyFromCollectionProperties"/>
		public override string DefaultPropertyFromCollectionProperties
		{
			get => "Labels.Top";
		}

		///<inheritdoc cref="FormControlViewModel.PreferedStretching"/>
		public override StretchingKind PreferedStretching => StretchingKind.Both;

		#endregion Override Methods
	}
}
