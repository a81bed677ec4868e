/*
 * Keeps the list of descriptive URL view models shown by the descriptive-links dialog, together
 * with the current selection and a read-only flag. The list lives in a private ViewModelCollection
 * exposed only through a read-only wrapper. Items enter through
 * CreateItemInChildReqDescriptiveLinks, AddChild or CopyFromViewData and leave through
 * RemoveItemFromChildReqDescriptiveLinks. Only the list round-trips through
 * RequirementDialogReqDescriptiveLinksViewData. IsReadOnly is set from outside, by the owning form
 * data extension after loading, and SelectedDescriptiveUrl stays local to the view model.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
	[ViewModel(typeof(RequirementDialogReqDescriptiveLinksViewData))]
	public class RequirementDialogReqDescriptiveLinksViewModel : ValidatingViewModel
	{
		#region Fields

		/// <summary>
		/// Mutable store behind ChildReqDescriptiveLinks; the constructor wraps it and subscribes
		/// to it, so both views share the same items.
		/// </summary>
		readonly ViewModelCollection<ReqDescriptiveUrlViewModel> _childReqDescriptiveLinks = new ViewModelCollection<ReqDescriptiveUrlViewModel>();
		ReqDescriptiveUrlViewModel _selectedDescriptiveUrl;
		bool _isReadOnly;

		#endregion Fields

		#region Properties

		public ReadOnlyObservableCollection<ReqDescriptiveUrlViewModel> ChildReqDescriptiveLinks { get; private set; }

		public ReqDescriptiveUrlViewModel SelectedDescriptiveUrl
		{
			get => _selectedDescriptiveUrl;
			set
			{
				if (!ReferenceEquals(_selectedDescriptiveUrl, value))
				{
					_selectedDescriptiveUrl = value;
					// Changing the selection raises a change but does not revalidate.
					FirePropertyChanged(nameof(SelectedDescriptiveUrl), false);
				}
			}
		}

		public bool IsReadOnly
		{
			get => _isReadOnly;
			set
			{
				// Assigning the current value is a no-op, so repeated loads that compute the same
				// flag raise nothing.
				if (_isReadOnly == value)
				{
					return;
				}
				_isReadOnly = value;
				FirePropertyChanged(nameof(IsReadOnly), false);
			}
		}
		#endregion Properties

		#region Collection Methods

		/// <summary>
		/// Creates a new descriptive link and adds it to the list
		/// </summary>
		/// <param name="localInitialization">true to initialize the item locally, false to initialize it through the view model service</param>
		public ReqDescriptiveUrlViewModel CreateItemInChildReqDescriptiveLinks(bool localInitialization)
		{
			ReqDescriptiveUrlViewModel item;
			// Local initialisation builds the item here with this dialog's EntityId and the dialog
			// as owner; otherwise the view model service creates it with this dialog as parent.
			if (localInitialization)
			{
				item = new ReqDescriptiveUrlViewModel();
				item.InitNew(EntityId, this);
			}
			else
			{
				item = ViewModelService.InitViewModel<ReqDescriptiveUrlViewModel>(this, 0, null);
			}
			// The item is appended on both paths and returned so the caller can fill it in.
			_childReqDescriptiveLinks.Add(this, item);
			return item;
		}

		/// <summary>
		/// Removes a descriptive link from the list
		/// </summary>
		/// <param name="item">The descriptive link to remove</param>
		public void RemoveItemFromChildReqDescriptiveLinks(ReqDescriptiveUrlViewModel item)
		{
			_childReqDescriptiveLinks.Remove(item);
		}

		#endregion Collection Methods

		#region Constructor
		public RequirementDialogReqDescriptiveLinksViewModel()
		:base()
		{
			// The read-only wrapper is a live view over the private collection, so later adds and
			// removes show up in it.
			ChildReqDescriptiveLinks = new ReadOnlyObservableCollection<ReqDescriptiveUrlViewModel>(_childReqDescriptiveLinks);
			ObserveChildren(_childReqDescriptiveLinks);
		}
		#endregion Constructor
		#region Override Methods

		protected override void Validate()
		{
			// Checks the list, the selection and the read-only flag in that order.
			ValidateChildReqDescriptiveLinks();
			ValidateSelectedDescriptiveUrl();
			ValidateIsReadOnly();
		}

		void ValidateChildReqDescriptiveLinks()
		{
			string validationError = null;
			SetValidationError(nameof(ChildReqDescriptiveLinks), validationError);
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();
			children.AddRange(_childReqDescriptiveLinks.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(ChildReqDescriptiveLinks))
			{
				// Single-argument Add, unlike the create path which also passes this dialog; the
				// parent is set just below for any child.
				_childReqDescriptiveLinks.Add((ReqDescriptiveUrlViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (RequirementDialogReqDescriptiveLinksViewData)viewData;
			// Rebuilds the item list from the view data with this dialog as owner; selection and
			// read-only state are not touched.
			_childReqDescriptiveLinks.CopyFromViewDataCollection(this, data.ChildReqDescriptiveLinks);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (RequirementDialogReqDescriptiveLinksViewData)viewData;
			// Only the list is written back, each item serialising itself.
			data.ChildReqDescriptiveLinks = _childReqDescriptiveLinks.GetViewDataCollection<ReqDescriptiveUrlViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields at most one id, this dialog's own.
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		void ValidateSelectedDescriptiveUrl()
		{
			string validationError = null;
			SetValidationError(nameof(SelectedDescriptiveUrl), validationError);
		}
		void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError(nameof(IsReadOnly), validationError);
		}
		#endregion Override Methods
	}
}
