/*
 * Holds the editable state of a review dialog and moves it to and from a ReviewDialogData.
 * CopyFromViewData fills the bindable properties through their setters, so most fields validate
 * and raise change notifications as they load. CopyToViewData writes the edited values back. The
 * dialog owns an optional element-state child and two child collections, comments and attachments.
 * GetChildren and AddChild expose these to the base framework, and each child gets this dialog as
 * its parent. Validate runs one validator per property, and every one of them currently records a
 * null error.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(ReviewDialogData))]
	public partial class ReviewDialogModel : ValidatingViewModel, IDialogModel
	{
		// Delegate used to return the result of this dialog
		public Action<ViewModel> ProcessResultAction { get; set; }

		private bool _isReadOnly;
		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			// Unlike most setters here, this one does not call Validate; it only notifies, and
			// only when the value really changes.
			set
			{
				if (_isReadOnly == value)
					return;
				_isReadOnly = value;
				FirePropertyChanged("IsReadOnly");
			}
		}

		private string _content;
		public string Content
		{
			get { return _content; }
			set
			{
				// The equality guard avoids needless validation and notification; string ==
				// compares by value, so assigning an equal string does nothing.
				if (_content == value)
					return;
				_content = value;
				// Validation runs before the notification, so the error state is already updated
				// when listeners react to the change.
				Validate();
				FirePropertyChanged("Content");
			}
		}

		private DateTime? _dueDate;
		public DateTime? DueDate
		{
			get { return _dueDate; }
			set
			{
				// Nullable comparison: assigning null when the field is already null counts as
				// equal and returns early.
				if (_dueDate == value)
					return;
				_dueDate = value;
				Validate();
				FirePropertyChanged("DueDate");
			}
		}

		private ReviewKind _reviewKind;
		public ReviewKind ReviewKind
		{
			get { return _reviewKind; }
			set
			{
				if (_reviewKind == value)
					return;
				_reviewKind = value;
				Validate();
				FirePropertyChanged("ReviewKind");
			}
		}

		private bool _isNecessary;
		public bool IsNecessary
		{
			get { return _isNecessary; }
			set
			{
				if (_isNecessary == value)
					return;
				_isNecessary = value;
				Validate();
				FirePropertyChanged("IsNecessary");
			}
		}

		private string _cumulativeReviewComments;
		public string CumulativeReviewComments
		{
			get { return _cumulativeReviewComments; }
			// The internal setter lets only this assembly, for example CopyFromViewData, change
			// the text, and it skips validation.
			internal set
			{
				if (_cumulativeReviewComments == value)
					return;
				_cumulativeReviewComments = value;
				FirePropertyChanged("CumulativeReviewComments");
			}
		}

		private string _name;
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name == value)
					return;
				_name = value;
				Validate();
				FirePropertyChanged("Name");
			}
		}

		private ElementStateViewModel _element;
		public ElementStateViewModel Element
		{
			get { return _element; }
			set
			{
				// The element is compared with != before anything is replaced, so assigning the
				// current element again does nothing.
				if(_element != value)
				{
					_element = value;
					// A null element skips the parent link; the previous element's parent link is
					// not cleared here.
					if (_element != null)
						_element.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// Mutable backing list; the public read-only wrapper makes callers go through the Create
		/// and Remove methods below.
		/// </summary>
		private readonly ViewModelCollection<ReviewCommentViewModel> _childReviewComments = new ViewModelCollection<ReviewCommentViewModel>();
		public ReadOnlyObservableCollection<ReviewCommentViewModel> ChildReviewComments { get; private set; }
		/// <summary>
		/// With localInitialization true, the item is built here and initialised with this dialog's
		/// EntityId and this dialog as parent. With false, ViewModelService builds it using 0 and
		/// null. Either way, the item is added with this dialog as owner and returned so the caller
		/// can fill it in.
		/// </summary>
		public ReviewCommentViewModel CreateItemInChildReviewComments(bool localInitialization)
		{
			ReviewCommentViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new ReviewCommentViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<ReviewCommentViewModel>(this, 0, null);
			}

			_childReviewComments.Add(this, itemViewModel);

			return itemViewModel;
		}


		/// <summary>
		/// Only removes the item from the backing list; the read-only wrapper shows the change.
		/// </summary>
		public void RemoveItemFromChildReviewComments(ReviewCommentViewModel item)
		{
			_childReviewComments.Remove(item);
		}

		private readonly ViewModelCollection<ReviewAttachmentViewModel> _childReviewAttachments = new ViewModelCollection<ReviewAttachmentViewModel>();
		public ReadOnlyObservableCollection<ReviewAttachmentViewModel> ChildReviewAttachments { get; private set; }
		public ReviewAttachmentViewModel CreateItemInChildReviewAttachments(bool localInitialization)
		{
			ReviewAttachmentViewModel itemViewModel;
			if (localInitialization)
			{
				itemViewModel = new ReviewAttachmentViewModel();
				itemViewModel.InitNew(EntityId, this);
			}
			else
			{
				itemViewModel = ViewModelService.InitViewModel<ReviewAttachmentViewModel>(this, 0, null);
			}

			_childReviewAttachments.Add(this, itemViewModel);

			return itemViewModel;
		}


		public void RemoveItemFromChildReviewAttachments(ReviewAttachmentViewModel item)
		{
			_childReviewAttachments.Remove(item);
		}

		/// <summary>
		/// The read-only wrappers can only be created here because their setters are private;
		/// ObserveChildren registers both lists with the base class.
		/// </summary>
		public ReviewDialogModel()
		{
			ChildReviewComments = new ReadOnlyObservableCollection<ReviewCommentViewModel>(_childReviewComments);
			ChildReviewAttachments = new ReadOnlyObservableCollection<ReviewAttachmentViewModel>(_childReviewAttachments);
			ObserveChildren(_childReviewComments);
			ObserveChildren(_childReviewAttachments);
		}

		/// <summary>
		/// Calls every per-property validator in a fixed order, including ones for properties whose
		/// setters never call Validate.
		/// </summary>
		protected override void Validate()
		{
			ValidateContent();
			ValidateDueDate();
			ValidateReviewKind();
			ValidateIsNecessary();
			ValidateCumulativeReviewComments();
			ValidateName();
			ValidateElement();
			ValidateChildReviewComments();
			ValidateChildReviewAttachments();
			ValidateIsReadOnly();
			ValidateSelectedReviewComment();
			ValidateSelectedFileProduct();
			ValidateProcessResultAction();
		}

		/// <summary>
		/// Passing a null error string records no error for Content; the same pattern is used by
		/// every validator below.
		/// </summary>
		private void ValidateContent()
		{
			string errors = null;
			SetValidationError("Content", errors);
		}

		private void ValidateDueDate()
		{
			string errors = null;
			SetValidationError("DueDate", errors);
		}

		private void ValidateReviewKind()
		{
			string errors = null;
			SetValidationError("ReviewKind", errors);
		}

		private void ValidateIsNecessary()
		{
			string errors = null;
			SetValidationError("IsNecessary", errors);
		}

		private void ValidateCumulativeReviewComments()
		{
			string errors = null;
			SetValidationError("CumulativeReviewComments", errors);
		}

		private void ValidateName()
		{
			string errors = null;
			SetValidationError("Name", errors);
		}

		private void ValidateElement()
		{
			string errors = null;
			SetValidationError("Element", errors);
		}

		private void ValidateChildReviewComments()
		{
			string errors = null;
			SetValidationError("ChildReviewComments", errors);
		}

		private void ValidateChildReviewAttachments()
		{
			string errors = null;
			SetValidationError("ChildReviewAttachments", errors);
		}


		/// <summary>
		/// _element is added even when it is null, so the returned list can hold a null entry.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();

			children.Add(_element);
			children.AddRange(_childReviewComments.Cast<ViewModel>());
			children.AddRange(_childReviewAttachments.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Assigns the backing fields directly, so the Element setter, Validate and notifications
		/// are bypassed. The parent link is set after the switch in every case, including the
		/// default branch.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Element":
					_element = (ElementStateViewModel)childViewModel;
					break;
				case "ChildReviewComments":
					_childReviewComments.Add((ReviewCommentViewModel)childViewModel);
					break;
                case "ChildReviewAttachments":
                    _childReviewAttachments.Add((ReviewAttachmentViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// The cast fails if the data is not a ReviewDialogData. Each assignment goes through a
		/// setter, so a value that changes also validates and notifies.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{ 
			var data = (ReviewDialogData)viewData;
			Content = data.Content;
			DueDate = data.DueDate;
			ReviewKind = data.ReviewKind;
			IsNecessary = data.IsNecessary;
			CumulativeReviewComments = data.CumulativeReviewComments;
			Name = data.Name;
			// GetOrCreate resolves the element view model from its data, with this dialog as
			// parent; missing data clears Element.
			Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
			// Both child lists are rebuilt from the data collections with this dialog as owner.
			_childReviewComments.CopyFromViewDataCollection(this, data.ChildReviewComments);
			_childReviewAttachments.CopyFromViewDataCollection(this, data.ChildReviewAttachments);
		}

		/// <summary>
		/// Writes back only the editable fields and children; CumulativeReviewComments, IsReadOnly
		/// and the two selections are not copied into the data.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			var data = (ReviewDialogData)viewData;
			data.Content = Content;
			data.DueDate = DueDate;
			data.ReviewKind = ReviewKind;
			data.IsNecessary = IsNecessary;
			data.Name = Name;
			data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			data.ChildReviewComments = _childReviewComments.GetViewDataCollection<ReviewCommentViewData>();
			data.ChildReviewAttachments = _childReviewAttachments.GetViewDataCollection<ReviewAttachmentViewData>();
		}

		/// <summary>
		/// Observes only this dialog's own entity, and nothing at all when EntityId is null.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;

		}

        private void ValidateIsReadOnly()
        {
            string errors = null;
            SetValidationError("IsReadOnly", errors);
        }

		/// <summary>
		/// Selection state has no counterpart in the view data and is never copied.
		/// </summary>
		private ReviewCommentViewModel _selectedReviewComment;
		public ReviewCommentViewModel SelectedReviewComment
		{
			get { return _selectedReviewComment; }
			set
			{
				if (_selectedReviewComment == value)
					return;
				_selectedReviewComment = value;
				// Raised with a second argument of false, unlike the other properties, and without
				// calling Validate.
				FirePropertyChanged("SelectedReviewComment", false);
			}
		}

		private ReviewAttachmentViewModel _selectedFileProduct;
		public ReviewAttachmentViewModel SelectedFileProduct
		{
			get { return _selectedFileProduct; }
			set
			{
				if (_selectedFileProduct == value)
					return;
				_selectedFileProduct = value;
				// Same pattern as SelectedReviewComment: a false second argument and no
				// validation.
				FirePropertyChanged("SelectedFileProduct", false);
			}
		}

		private void ValidateSelectedReviewComment()
		{
			string errors = null;
			SetValidationError("SelectedReviewComment", errors);
		}

		private void ValidateSelectedFileProduct()
		{
			string errors = null;
			SetValidationError("SelectedFileProduct", errors);
		}

		private void ValidateProcessResultAction()
		{
			string errors = null;
			SetValidationError("ProcessResultAction", errors);
		}
    }
}
