/*
 * A view model for a multi-review dialog, holding the review's name, content, due date, kind and
 * flags, an element state child, and three child collections: attachments, comments and review
 * elements. CopyFromViewData loads all of these from a MultiReviewDialogData and records the
 * loaded review kind as InitiallyReviewKind. CopyToViewData writes back everything except
 * IsReadOnly, InitiallyReviewKind and the three selections. Each collection is held privately and
 * exposed through a read-only wrapper, so changes go through the Create and Remove methods or
 * AddChild. Collection changes on elements and comments raise notifications for the filtered
 * lists, which hide items marked WasRemoved. The only real validation rule is that Name must not
 * be empty or whitespace.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
	[ViewModel(typeof(MultiReviewDialogData))]
	public class MultiReviewDialogModel : ValidatingViewModel
	{
		/// <summary>
		/// IsReadOnly is UI state only: its setter does not validate, and CopyToViewData does not
		/// copy it.
		/// </summary>
		private bool _isReadOnly;
		private string _content;
		private DateTime? _dueDate;
		private ReviewKind _reviewKind;
		private bool _isNecessary;
		private string _cumulativeReviewComments;
		private string _name;
		private ElementStateViewModel _element;
		private bool _changeReviewKindOfChildReviews;
		private MultiReviewCommentViewModel _selectedMultiReviewComment;
		private MultiReviewAttachmentViewModel _selectedFileProduct;
		private MultiReviewElementViewModel _selectedElement;

		public bool IsReadOnly
		{
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly");
				}
			}
		}
		
		public string Content
		{
			get
			{
				return _content;
			}
			set
			{
				if (_content != value)
				{
					var oldValue = _content;
					_content = value;

					// Validate runs after the field is stored and before the notification, so
					// listeners see errors that are already current. Because Validate runs every
					// validator, changing any of these properties also re-checks Name.
					Validate();

					FirePropertyChanged("Content");
				}
			}
		}
		
		public DateTime? DueDate
		{
			get
			{
				return _dueDate;
			}
			set
			{
				if (_dueDate != value)
				{
					var oldValue = _dueDate;
					_dueDate = value;

					Validate();

					FirePropertyChanged("DueDate");
				}
			}
		}
		
		/// <summary>
		/// This is assigned only at the end of CopyFromViewData. It keeps the loaded kind while
		/// ReviewKind is edited, so the two can be compared later.
		/// </summary>
		public ReviewKind InitiallyReviewKind {get; private set;}
		
		public ReviewKind ReviewKind
		{
			get
			{
				return _reviewKind;
			}
			set
			{
				if (_reviewKind != value)
				{
					var oldValue = _reviewKind;
					_reviewKind = value;

					Validate();

					FirePropertyChanged("ReviewKind");
				}
			}
		}
		
		public bool IsNecessary
		{
			get
			{
				return _isNecessary;
			}
			set
			{
				if (_isNecessary != value)
				{
					var oldValue = _isNecessary;
					_isNecessary = value;

					Validate();

					FirePropertyChanged("IsNecessary");
				}
			}
		}
		
		public string CumulativeReviewComments
		{
			get
			{
				return _cumulativeReviewComments;
			}
			set
			{
				if (_cumulativeReviewComments != value)
				{
					var oldValue = _cumulativeReviewComments;
					_cumulativeReviewComments = value;

					Validate();

					FirePropertyChanged("CumulativeReviewComments");
				}
			}
		}
		
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				if (_name != value)
				{
					var oldValue = _name;
					_name = value;

					Validate();

					FirePropertyChanged("Name");
				}
			}
		}
		
		public ElementStateViewModel Element
		{
			get
			{
				return _element;
			}
			set
			{
				if (_element != value)
				{
					_element = value;
					// The parent link is set before Validate and the notification run, so handlers
					// already see the element attached to this dialog. Assigning null just clears
					// the field.
					if (_element != null)
						_element.SetParentViewModel(this);

					Validate();

					FirePropertyChanged("Element");
				}
			}
		}

		/// <summary>
		/// This is the private, mutable store. The public read-only wrapper over it is created in
		/// the constructor, and its contents change only through the methods below or AddChild.
		/// </summary>
		readonly ViewModelCollection<MultiReviewAttachmentViewModel> _childMultiReviewAttachments = new ViewModelCollection<MultiReviewAttachmentViewModel>();
		public ReadOnlyObservableCollection<MultiReviewAttachmentViewModel> ChildMultiReviewAttachments {get; private set;}
		public MultiReviewAttachmentViewModel CreateItemInChildMultiReviewAttachments(bool localInitialization = true)
		{
			MultiReviewAttachmentViewModel newItem;
			// With local initialization, the item is built here and initialized with this dialog's
			// EntityId and this dialog as parent. Otherwise ViewModelService creates and
			// initializes it. In both cases Add(this, newItem) registers it under this dialog.
			if (localInitialization)
			{
				newItem = new MultiReviewAttachmentViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<MultiReviewAttachmentViewModel>(this);
			}
			_childMultiReviewAttachments.Add(this, newItem);
			return newItem;
		}
		
		public void RemoveItemFromChildMultiReviewAttachments(MultiReviewAttachmentViewModel item)
		{
			// This removes the item from the collection outright. Comments and elements can
			// instead be hidden by WasRemoved in the filtered lists.
			_childMultiReviewAttachments.Remove(item);
		}
		
		readonly ViewModelCollection<MultiReviewCommentViewModel> _childMultiReviewComments = new ViewModelCollection<MultiReviewCommentViewModel>();
		public ReadOnlyObservableCollection<MultiReviewCommentViewModel> ChildMultiReviewComments {get; private set;}
		public MultiReviewCommentViewModel CreateItemInChildMultiReviewComments(bool localInitialization = true)
		{
			MultiReviewCommentViewModel newItem;
			if (localInitialization)
			{
				newItem = new MultiReviewCommentViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<MultiReviewCommentViewModel>(this);
			}
			_childMultiReviewComments.Add(this, newItem);
			return newItem;
		}
		
		public void RemoveItemFromChildMultiReviewComments(MultiReviewCommentViewModel item)
		{
			_childMultiReviewComments.Remove(item);
		}
		
		/// <summary>
		/// Every property's validator runs on each call. Only ValidateName can produce a message,
		/// and the rest clear their property's error.
		/// </summary>
		protected override void
		Validate()
		{
			ValidateContent();
			ValidateDueDate();
			ValidateReviewKind();
			ValidateIsNecessary();
			ValidateCumulativeReviewComments();
			ValidateName();
			ValidateElement();
			ValidateChildMultiReviewAttachments();
			ValidateChildMultiReviewComments();
			ValidateMultiReviewElements();
			ValidateChangeReviewKindOfChildReviews();
			ValidateIsReadOnly();
			ValidateInitiallyReviewKind();
			ValidateSelectedMultiReviewComment();
			ValidateSelectedFileProduct();
			ValidateSelectedElement();
		}
		
		private void
		ValidateContent()
		{
			string validationMessage = null;

			SetValidationError("Content", validationMessage);
		}
		
		private void
		ValidateDueDate()
		{
			string validationMessage = null;

			SetValidationError("DueDate", validationMessage);
		}
		
		private void
		ValidateReviewKind()
		{
			string validationMessage = null;

			SetValidationError("ReviewKind", validationMessage);
		}
		
		private void
		ValidateIsNecessary()
		{
			string validationMessage = null;

			SetValidationError("IsNecessary", validationMessage);
		}
		
		private void
		ValidateCumulativeReviewComments()
		{
			string validationMessage = null;

			SetValidationError("CumulativeReviewComments", validationMessage);
		}
		
		private void
		ValidateName()
		{
			string validationMessage = null;

			// A null, empty or all-whitespace name, for example "   ", gets the localized message.
			// A name such as "Review 1" leaves the message null, which clears the error.
			if (string.IsNullOrWhiteSpace(_name))
			{
				validationMessage = LocalizationService.Localize("GenericDialog_Validation_SemanticNameIsEmpty");
			}

			SetValidationError("Name", validationMessage);
		}
		
		private void
		ValidateElement()
		{
			string validationMessage = null;

			SetValidationError("Element", validationMessage);
		}
		
		private void
		ValidateChildMultiReviewAttachments()
		{
			string validationMessage = null;

			SetValidationError("ChildMultiReviewAttachments", validationMessage);
		}
		
		private void
		ValidateChildMultiReviewComments()
		{
			string validationMessage = null;

			SetValidationError("ChildMultiReviewComments", validationMessage);
		}
		
		protected override List<ViewModel>
		GetChildren()
		{
			// The base children come first, then the element, all attachments, all comments and
			// all review elements, in that order.
			List<ViewModel> children = base.GetChildren();

			children.Add(_element);
			children.AddRange(_childMultiReviewAttachments.Cast<ViewModel>());
			children.AddRange(_childMultiReviewComments.Cast<ViewModel>());
			children.AddRange(_multiReviewElements.Cast<ViewModel>());

			return children;
		}
		
		protected override void
		AddChild(ViewModel childViewModel, string propertyName)
		{
			// The property name chooses which field or collection receives the child. Names not
			// listed here go to the base class. These adds use the single-argument overload,
			// unlike the Create methods.
			if (propertyName == "Element")
				_element = (ElementStateViewModel)childViewModel;
			else if (propertyName == "ChildMultiReviewAttachments")
				_childMultiReviewAttachments.Add((MultiReviewAttachmentViewModel)childViewModel);
			else if (propertyName == "ChildMultiReviewComments")
				_childMultiReviewComments.Add((MultiReviewCommentViewModel)childViewModel);
			else if (propertyName == "MultiReviewElements")
				_multiReviewElements.Add((MultiReviewElementViewModel)childViewModel);
			else
				base.AddChild(childViewModel, propertyName);

			// This runs for every branch, including the base one, so each child added here points
			// back to this dialog.
			childViewModel.SetParentViewModel(this);
		}
		
		protected override void
		CopyFromViewData(ViewData viewData)
		{
			// The scalar values go through the setters, so each change runs Validate and raises
			// its notification during loading.
			MultiReviewDialogData cViewData = (MultiReviewDialogData)viewData;
			
			Content = cViewData.Content;
			DueDate = cViewData.DueDate;
			ReviewKind = cViewData.ReviewKind;
			IsNecessary = cViewData.IsNecessary;
			CumulativeReviewComments = cViewData.CumulativeReviewComments;
			Name = cViewData.Name;
			ChangeReviewKindOfChildReviews = cViewData.ChangeReviewKindOfChildReviews;
			// A null Element in the view data clears the property. Otherwise the factory returns
			// an existing or new ElementStateViewModel for it.
			Element = cViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, cViewData.Element) : null;

			// Each collection is rebuilt from its view data collection with this dialog as owner.
			// For elements and comments, this raises the CollectionChanged hooks set up in the
			// constructor.
			_childMultiReviewAttachments.CopyFromViewDataCollection(this, cViewData.ChildMultiReviewAttachments);
			_childMultiReviewComments.CopyFromViewDataCollection(this, cViewData.ChildMultiReviewComments);
			_multiReviewElements.CopyFromViewDataCollection(this, cViewData.MultiReviewElements);
			// This must follow the ReviewKind assignment above, so that it captures the loaded
			// kind rather than a value left from before.
			InitiallyReviewKind = ReviewKind;
		}

		protected override void
		CopyToViewData(ViewData viewData)
		{
			// Selections, IsReadOnly and InitiallyReviewKind are not written back. Items marked
			// WasRemoved are still in the collections, so they travel back with the rest.
			MultiReviewDialogData cViewData = (MultiReviewDialogData)viewData;
			
			cViewData.Content = Content;
			cViewData.DueDate = DueDate;
			cViewData.ReviewKind = ReviewKind;
			cViewData.IsNecessary = IsNecessary;
			cViewData.CumulativeReviewComments = CumulativeReviewComments;
			cViewData.Name = Name;
			cViewData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
			cViewData.ChildMultiReviewAttachments = _childMultiReviewAttachments.GetViewDataCollection<MultiReviewAttachmentViewData>();
			cViewData.ChildMultiReviewComments = _childMultiReviewComments.GetViewDataCollection<MultiReviewCommentViewData>();
			cViewData.MultiReviewElements = _multiReviewElements.GetViewDataCollection<MultiReviewElementViewData>();
			cViewData.ChangeReviewKindOfChildReviews = ChangeReviewKindOfChildReviews;
		}

		protected override IEnumerable<EntityId>
		GetObservedEntityIds()
		{
			// Only this dialog's own id is observed. The children report their own ids through
			// their own view models.
			if (this.EntityId != null)
				yield return this.EntityId;
		}

		readonly ViewModelCollection<MultiReviewElementViewModel> _multiReviewElements = new ViewModelCollection<MultiReviewElementViewModel>();
		public ReadOnlyObservableCollection<MultiReviewElementViewModel> MultiReviewElements {get; private set;}
		
		/// <summary>
		/// The read-only wrappers show the private collections live. Changes to elements and
		/// comments re-announce the filtered lists. ObserveChildren is set up for attachments and
		/// comments, not for review elements.
		/// </summary>
		public MultiReviewDialogModel()
		{
			ChildMultiReviewAttachments = new ReadOnlyObservableCollection<MultiReviewAttachmentViewModel>(_childMultiReviewAttachments);
			ChildMultiReviewComments = new ReadOnlyObservableCollection<MultiReviewCommentViewModel>(_childMultiReviewComments);
			MultiReviewElements = new ReadOnlyObservableCollection<MultiReviewElementViewModel>(_multiReviewElements);
			_multiReviewElements.CollectionChanged += (s, e) => { FireFilteredMultiReviewElementsChanged(); };
			_childMultiReviewComments.CollectionChanged += (s, e) => { FireFilteredMultiReviewCommentsChanged(); };
			ObserveChildren(_childMultiReviewAttachments);
			ObserveChildren(_childMultiReviewComments);
		}
		
		public MultiReviewElementViewModel CreateItemInMultiReviewElements(bool localInitialization = true)
		{
			MultiReviewElementViewModel newItem;
			if (localInitialization)
			{
				newItem = new MultiReviewElementViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<MultiReviewElementViewModel>(this);
			}
			_multiReviewElements.Add(this, newItem);
			return newItem;
		}
		
		public void FireFilteredMultiReviewElementsChanged()
		{
			FirePropertyChanged("FilteredMultiReviewElements");
		}
		
		public void FireFilteredMultiReviewCommentsChanged()
		{
			FirePropertyChanged("FilteredMultiReviewComments");
		}
		
		/// <summary>
		/// A new list is built on each read, leaving out elements with WasRemoved set. If an
		/// element's WasRemoved flag changes, the list changes only when
		/// FireFilteredMultiReviewElementsChanged is called.
		/// </summary>
		public List<MultiReviewElementViewModel> FilteredMultiReviewElements
		{
			get
			{
				return _multiReviewElements.Where(e => ! e.WasRemoved).ToList();
			}
		}
		
		/// <summary>
		/// This filters comments by WasRemoved in the same way, building a fresh list on each read.
		/// </summary>
		public List<MultiReviewCommentViewModel> FilteredMultiReviewComments
		{
			get
			{
				return _childMultiReviewComments.Where(c => ! c.WasRemoved).ToList();
			}
		}
		
		public void RemoveItemFromMultiReviewElements(MultiReviewElementViewModel item)
		{
			_multiReviewElements.Remove(item);
		}


		private void
		ValidateMultiReviewElements()
		{
			string validationMessage = null;

			SetValidationError("MultiReviewElements", validationMessage);
		}
		public bool ChangeReviewKindOfChildReviews
		{
			get
			{
				return _changeReviewKindOfChildReviews;
			}
			set
			{
				if (_changeReviewKindOfChildReviews != value)
				{
					var oldValue = _changeReviewKindOfChildReviews;
					_changeReviewKindOfChildReviews = value;

					Validate();

					FirePropertyChanged("ChangeReviewKindOfChildReviews");
				}
			}
		}
		
		private void
		ValidateChangeReviewKindOfChildReviews()
		{
			string validationMessage = null;

			SetValidationError("ChangeReviewKindOfChildReviews", validationMessage);
		}
		/// <summary>
		/// The three selection properties are never copied to or from view data, and their setters
		/// do not call Validate.
		/// </summary>
		public MultiReviewCommentViewModel SelectedMultiReviewComment
		{
			get
			{
				return _selectedMultiReviewComment;
			}
			set
			{
				if (_selectedMultiReviewComment != value)
				{
					_selectedMultiReviewComment = value;
					FirePropertyChanged("SelectedMultiReviewComment", false);
				}
			}
		}
		
		public MultiReviewAttachmentViewModel SelectedFileProduct
		{
			get
			{
				return _selectedFileProduct;
			}
			set
			{
				if (_selectedFileProduct != value)
				{
					_selectedFileProduct = value;
					FirePropertyChanged("SelectedFileProduct", false);
				}
			}
		}
		
		public MultiReviewElementViewModel SelectedElement
		{
			get
			{
				return _selectedElement;
			}
			set
			{
				if (_selectedElement != value)
				{
					_selectedElement = value;
					FirePropertyChanged("SelectedElement", false);
				}
			}
		}

		private void
		ValidateIsReadOnly()
		{
			string validationMessage = null;

			SetValidationError("IsReadOnly", validationMessage);
		}
		
		private void
		ValidateInitiallyReviewKind()
		{
			string validationMessage = null;

			SetValidationError("InitiallyReviewKind", validationMessage);
		}
		
		private void
		ValidateSelectedMultiReviewComment()
		{
			string validationMessage = null;

			SetValidationError("SelectedMultiReviewComment", validationMessage);
		}
		
		private void
		ValidateSelectedFileProduct()
		{
			string validationMessage = null;

			SetValidationError("SelectedFileProduct", validationMessage);
		}
		
		private void
		ValidateSelectedElement()
		{
			string validationMessage = null;

			SetValidationError("SelectedElement", validationMessage);
		}
	}
}
