/*
 * Holds the state of a pane that lists the reviews of a multi review, together with its
 * attachments, a comment and an element, and mirrors that state to and from MultiReviewPaneData.
 * CopyFromViewData loads the scalar values, the two collections and the two single children, then
 * turns edit mode on. CopyToViewData sends back only the collections and the two children. Both
 * collections are observed as children from construction on, and the selected review's entity id
 * is observed in addition. GetSelectedRowId combines SelectedReviewInstanceId, SelectedReview and
 * the reviews list to decide which row should be selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Binds this view model to MultiReviewPaneData, the type its copy methods cast to.
    /// </summary>
    [ViewModel(typeof(MultiReviewPaneData))]
    public class MultiReviewPaneModel : ValidatingViewModel
    {
        private string _content;
        
        public string Content
        {
            get
            {
                return _content;
            }
            // Content, DueDate, ReviewKind and Name share one pattern: an internal setter, an
            // equality check, and a notification only when the value changes. None of them
            // triggers validation.
            internal set
            {
                if (_content != value)
                {
                    _content = value;
                    FirePropertyChanged("Content");
                }
            }
        }
        
        private DateTime? _dueDate;
        
        public DateTime? DueDate
        {
            get
            {
                return _dueDate;
            }
            internal set
            {
                if (_dueDate != value)
                {
                    _dueDate = value;
                    FirePropertyChanged("DueDate");
                }
            }
        }
        
        private ReviewKind _reviewKind;
        
        public ReviewKind ReviewKind
        {
            get
            {
                return _reviewKind;
            }
            internal set
            {
                if (_reviewKind != value)
                {
                    _reviewKind = value;
                    FirePropertyChanged("ReviewKind");
                }
            }
        }
        
        private string _name;
        
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        
        /// <summary>
        /// Backing list for Reviews; only CreateItemInReviews, RemoveItemFromReviews, AddChild and
        /// CopyFromViewData change it.
        /// </summary>
        private readonly ViewModelCollection<MutliReviewPaneReviewViewModel> _reviews =
            new ViewModelCollection<MutliReviewPaneReviewViewModel>();
        
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<MutliReviewPaneReviewViewModel> Reviews { get; private set; }
        
        /// <summary>
        /// With localInitialization true, the review is built on the client and initialised with
        /// this model's EntityId; otherwise ViewModelService.InitViewModel creates it. Either way
        /// it is added with this model as owner and returned.
        /// </summary>
        public MutliReviewPaneReviewViewModel CreateItemInReviews(bool localInitialization)
        {
            MutliReviewPaneReviewViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new MutliReviewPaneReviewViewModel();
                viewModel.InitNew(base.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<MutliReviewPaneReviewViewModel>(this, 0, null);
            }
            _reviews.Add(this, viewModel);
            return viewModel;
        }
        
        /// <summary>
        /// Removing an item from the backing list also removes it from what the Reviews wrapper
        /// shows.
        /// </summary>
        public void RemoveItemFromReviews(MutliReviewPaneReviewViewModel item)
        {
            _reviews.Remove(item);
        }
        
        private readonly ViewModelCollection<MultiReviewAttachmentViewModel> _childMultiReviewAttachments =
            new ViewModelCollection<MultiReviewAttachmentViewModel>();
        
        /// <summary>
        /// Wraps both backing lists in read-only live views, then registers the lists with
        /// ObserveChildren.
        /// </summary>
        public MultiReviewPaneModel()
        {
            Reviews = new System.Collections.ObjectModel.ReadOnlyObservableCollection<MutliReviewPaneReviewViewModel>(_reviews);
            ChildMultiReviewAttachments = new System.Collections.ObjectModel.ReadOnlyObservableCollection<MultiReviewAttachmentViewModel>(_childMultiReviewAttachments);
            // Registration happens once, in the constructor, so it also covers items added later
            // by CopyFromViewData, AddChild or the CreateItem methods.
            ObserveChildren(_reviews);
            ObserveChildren(_childMultiReviewAttachments);
        }
        
        /// <summary>
        /// Runs thirteen per-property checks in a fixed order; each records a null error under its
        /// property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateContent();
            ValidateDueDate();
            ValidateReviewKind();
            ValidateName();
            ValidateReviews();
            ValidateCumulativeReviewComments();
            ValidateChildMultiReviewAttachments();
            ValidateIsEditModeEnabled();
            ValidateSelectedReview();
            ValidateComment();
            ValidateElement();
            ValidateIsCurrentProjectUserReviewerOfSelectedReview();
            ValidateSelectedReviewInstanceId();
        }
        
        private void ValidateContent()
        {
            string error = null;
            
            SetValidationError("Content", error);
        }
        
        private void ValidateDueDate()
        {
            string error = null;
            
            SetValidationError("DueDate", error);
        }
        
        private void ValidateReviewKind()
        {
            string error = null;
            
            SetValidationError("ReviewKind", error);
        }
        
        private void ValidateName()
        {
            string error = null;
            
            SetValidationError("Name", error);
        }
        
        private void ValidateReviews()
        {
            string error = null;
            SetValidationError("Reviews", error);
        }
        
        /// <summary>
        /// Returns the base children, then all reviews, all attachments, the comment and the
        /// element, in that order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.AddRange(_reviews.Cast<ViewModel>());
            result.AddRange(_childMultiReviewAttachments.Cast<ViewModel>());
            result.Add(_comment);
            result.Add(_element);
            return result;
        }
        
        /// <summary>
        /// Routes a child to its backing field by property name. The Comment and Element fields are
        /// assigned directly, so the validation and notifications in their setters are skipped.
        /// Unknown names fall through to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Reviews")
            {
                _reviews.Add((MutliReviewPaneReviewViewModel) childViewModel);
            }
            else
            {
                if (propertyName == "ChildMultiReviewAttachments")
                {
                    _childMultiReviewAttachments.Add((MultiReviewAttachmentViewModel) childViewModel);
                }
                else
                {
                    if (propertyName == "Comment")
                    {
                        _comment = (MultiReviewPaneCommentViewModel) childViewModel;
                    }
                    else
                    {
                        if (propertyName == "Element")
                        {
                            _element = (ElementViewModel) childViewModel;
                        }
                        else
                        {
                            base.AddChild(childViewModel, propertyName);
                        }
                    }
                }
            }
            // Runs after every branch, so every child added here, including those handled by the
            // base class, gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Throws InvalidCastException if it is given view data of another type.
        /// </summary>
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            MultiReviewPaneData data = (MultiReviewPaneData) viewData;
            Content = data.Content;
            DueDate = data.DueDate;
            ReviewKind = data.ReviewKind;
            Name = data.Name;
            
            // Goes through the internal setter, so a change raises CumulativeReviewComments.
            CumulativeReviewComments = data.CumulativeReviewComments;
            
            // The collections are synchronised from the data, with this model as owner, before the
            // single children are resolved.
            _reviews.CopyFromViewDataCollection(this, data.Reviews);
            _childMultiReviewAttachments.CopyFromViewDataCollection(this, data.ChildMultiReviewAttachments);
            // A null in the data clears the property; otherwise ViewModelFactory.GetOrCreate
            // supplies the view model. The Comment and Element setters each run the full Validate
            // when the reference changes.
            Comment = data.Comment != null ? ViewModelFactory.GetOrCreate<MultiReviewPaneCommentViewModel>(this, data.Comment) : null;
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
            // Edit mode is switched on after every load, whatever it was before, so a false value
            // set earlier is overwritten.
            IsEditModeEnabled = true;
        }
        
        /// <summary>
        /// Scalars such as Content, Name and CumulativeReviewComments are not written back; only
        /// the two collections and the two children are.
        /// </summary>
        protected override void CopyToViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            MultiReviewPaneData data = (MultiReviewPaneData) viewData;
            
            data.Reviews = _reviews.GetViewDataCollection<MutliReviewPaneReviewViewData>();
            data.ChildMultiReviewAttachments = _childMultiReviewAttachments.GetViewDataCollection<MultiReviewAttachmentViewData>();
            data.Comment = Comment != null ? Comment.GetViewData<MultiReviewPaneCommentViewData>() : null;
            data.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
        }
        
        /// <summary>
        /// Yields this model's EntityId, or nothing when it is null.
        /// </summary>
        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// While a review is selected, its EntityId is observed as well; with no selection nothing
        /// extra is yielded.
        /// </summary>
        protected override IEnumerable<RiaFramework.RiaViewData.EntityId> GetAdditionalObservedEntityIds()
        {
            if (SelectedReview != null)
            {
                yield return SelectedReview.EntityId;
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether this instance is edit mode enabled.
        /// </summary>
        public bool IsEditModeEnabled
        {
            get
            {
                return _isEditModeEnabled;
            }
            set
            {
                if (_isEditModeEnabled != value)
                {
                    _isEditModeEnabled = value;
                    FirePropertyChanged("IsEditModeEnabled");
                }
            }
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the current project user is a reviewer of the selected review.
        /// </summary>
        public bool IsCurrentProjectUserReviewerOfSelectedReview
        {
            get
            {
                return _isCurrentProjectUserReviewerOfSelectedReview;
            }
            set
            {
                if (_isCurrentProjectUserReviewerOfSelectedReview != value)
                {
                    _isCurrentProjectUserReviewerOfSelectedReview = value;
                    FirePropertyChanged("IsCurrentProjectUserReviewerOfSelectedReview");
                }
            }
        }
        
        /// <summary>
        /// Backing field for IsEditModeEnabled; CopyFromViewData sets it to true on each load.
        /// </summary>
        private bool _isEditModeEnabled;
        
        private bool _isCurrentProjectUserReviewerOfSelectedReview;
        
        /// <summary>
        /// Holds the review chosen in the pane; GetSelectedRowId matches its ReviewId against the
        /// reviews list.
        /// </summary>
        private ReviewCommentDialogModel _selectedReview;
        
        /// <summary>
        /// Gets or sets the selected review.
        /// </summary>
        public ReviewCommentDialogModel SelectedReview
        {
            get
            {
                return _selectedReview;
            }
            set
            {
                if (!ReferenceEquals(_selectedReview, value))
                {
                    _selectedReview = value;
                    FirePropertyChanged("SelectedReview");
                    // HasSelectedReview is computed from _selectedReview and has no setter of its
                    // own, so its change is announced here together with SelectedReview.
                    FirePropertyChanged("HasSelectedReview");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the selected review is set.
        /// </summary>
        public bool HasSelectedReview => _selectedReview != null;

        private string _cumulativeReviewComments;

        /// <summary>
        /// Gets the CumulativeReviewComments.
        /// </summary>
        public string CumulativeReviewComments
        {
            get
            {
                return _cumulativeReviewComments;
            }
            internal set
            {
                if (_cumulativeReviewComments != value)
                {
                    _cumulativeReviewComments = value;
                    FirePropertyChanged("CumulativeReviewComments");
                }
            }
        }

        /// <summary>
        /// Gets the child multi review attachments.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<MultiReviewAttachmentViewModel> ChildMultiReviewAttachments { get; private set; }
        
        /// <summary>
        /// Creates (or adds) an item in the collection property "ChildMultiReviewAttachments".
        /// </summary>
        /// <param name="localInitialization">Determines whether the new item should be fetched from
        /// server or initialized locally</param>
        /// <returns>The new created item</returns>
        public MultiReviewAttachmentViewModel CreateItemInChildMultiReviewAttachments(bool localInitialization)
        {
            MultiReviewAttachmentViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new MultiReviewAttachmentViewModel();
                viewModel.InitNew(base.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<MultiReviewAttachmentViewModel>(this, 0, null);
            }
            // Follows the same creation path as CreateItemInReviews, but the item goes into the
            // attachments list and appears in ChildMultiReviewAttachments.
            _childMultiReviewAttachments.Add(this, viewModel);
            return viewModel;
        }
        
        /// <summary>
        /// Removes an item from the collection property "ChildMultiReviewAttachments".
        /// </summary>
        /// <param name="item">The item to remove</param>
        public void RemoveItemFromChildMultiReviewAttachments(MultiReviewAttachmentViewModel item)
        {
            // Removing the item from the backing list also takes it out of the
            // ChildMultiReviewAttachments wrapper.
            _childMultiReviewAttachments.Remove(item);
        }
        
        private void ValidateCumulativeReviewComments()
        {
            string error = null;
            
            SetValidationError("CumulativeReviewComments", error);
        }
        
        private void ValidateChildMultiReviewAttachments()
        {
            string error = null;
            SetValidationError("ChildMultiReviewAttachments", error);
        }
        
        private void ValidateIsEditModeEnabled()
        {
            string error = null;
            
            SetValidationError("IsEditModeEnabled", error);
        }
        
        private MultiReviewPaneCommentViewModel _comment;
        
        /// <summary>
        /// Gets or sets the Comment.
        /// </summary>
        public MultiReviewPaneCommentViewModel Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                // Compares by reference, so a different instance counts as a change even if its
                // content is equal.
                if (!ReferenceEquals(_comment, value))
                {
                    _comment = value;
                    if (_comment != null)
                    {
                        _comment.SetParentViewModel(this);
                    }
                    // Validation runs before listeners hear of the new comment; the previous
                    // comment is not detached.
                    Validate();
                    FirePropertyChanged("Comment");
                }
            }
        }
        
        private void ValidateComment()
        {
            string error = null;
            
            SetValidationError("Comment", error);
        }
        
        private void ValidateSelectedReview()
        {
            string error = null;
            
            SetValidationError("SelectedReview", error);
        }
        
        private ElementViewModel _element;
        
        /// <summary>
        /// Gets or sets the Element.
        /// </summary>
        public ElementViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Follows the same pattern as Comment: parent the new element, run the full
                // Validate, then notify.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }
        
        private void ValidateElement()
        {
            string error = null;
            
            SetValidationError("Element", error);
        }
        
        private void ValidateIsCurrentProjectUserReviewerOfSelectedReview()
        {
            string error = null;
            
            SetValidationError("IsCurrentProjectUserReviewerOfSelectedReview", error);
        }

        /// <summary>
        /// Returns the instance id of the row to select, checking in this order: an explicit
        /// SelectedReviewInstanceId; the first review by name when nothing is selected; the review
        /// matching SelectedReview. It returns null when there is no match or no review.
        /// </summary>
        public long? GetSelectedRowId()
        {
            // An explicitly set instance id wins, even if no review in Reviews carries it.
            if (SelectedReviewInstanceId != null)
            {
                return SelectedReviewInstanceId;
            }
            
            if (SelectedReview == null)
            {
                // Example: reviews named "B" (instance 7) and "A" (instance 3), with no selection,
                // give 3, because ordering by name puts "A" first. An empty list gives null.
                var firstOrDefault = (Reviews.OrderBy(r => r.Name)).FirstOrDefault();
                if (firstOrDefault == null)
                {
                    return null;
                }

                return firstOrDefault.InstanceId;
            }

            // Matches the review whose Id equals the Id inside SelectedReview.ReviewId. If several
            // reviews match, ordering by name makes the alphabetically first one win.
            var selectedReviewViewModel = Reviews.OrderBy(r => r.Name).FirstOrDefault(r => r.Id == SelectedReview.ReviewId?.Id);
            // A selected review that is absent from the list yields null instead of falling back
            // to the first row.
            if (selectedReviewViewModel == null)
            {
                return null;
            }
            
            return selectedReviewViewModel.InstanceId;
        }

        /// <summary>
        /// Plain auto-property that raises no notification; when it is non-null it overrides the
        /// selection logic in GetSelectedRowId.
        /// </summary>
        public long? SelectedReviewInstanceId { get; set; }

        private void ValidateSelectedReviewInstanceId()
        {
            string error = null;
            
            SetValidationError("SelectedReviewInstanceId", error);
        }
    }
}
