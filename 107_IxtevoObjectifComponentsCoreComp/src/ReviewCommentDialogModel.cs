/*
 * Holds the state of a dialog for commenting on a review. It is filled from
 * ReviewCommentDialogData and writes part of that state back. CopyFromViewData loads the review
 * details, the editable comment and the child view models: the element, the element to review, the
 * RTF text properties and the attachments. CopyToViewData writes back only the comment, the
 * element, the attachments and the element to review. Each setter raises a change notification
 * only when the value actually changes, and several of them also rerun Validate. Children arrive
 * through CopyFromViewData, through AddChild keyed by property name, or through the Create and
 * Remove methods of the two collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// CopyFromViewData and CopyToViewData cast their argument to ReviewCommentDialogData, the type
    /// named in this attribute, so passing any other ViewData type throws InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ReviewCommentDialogData))]
    public class ReviewCommentDialogModel : ValidatingViewModel
    {
        private string _cumulativeReviewComments;

        /// <summary>
        /// Outside this assembly the value is read-only; CopyFromViewData fills it and
        /// CopyToViewData never writes it back.
        /// </summary>
        public string CumulativeReviewComments {
            get { return _cumulativeReviewComments; }
            internal set
            {
                if (_cumulativeReviewComments != value)
                {
                    _cumulativeReviewComments = value;
                    FirePropertyChanged("CumulativeReviewComments");
                }
            }
        }

        private bool _isNecessary;

        public bool IsNecessary {
            get { return _isNecessary; }
            internal set
            {
                if (_isNecessary != value)
                {
                    _isNecessary = value;
                    FirePropertyChanged("IsNecessary");
                }
            }
        }

        private string _comment;

        /// <summary>
        /// Comment is the only text property with a public setter and the only one CopyToViewData
        /// returns. Validate runs before the notification, so listeners see the validation state
        /// that matches the new text.
        /// </summary>
        public string Comment {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    Validate();
                    FirePropertyChanged("Comment");
                }
            }
        }

        private string _reviewContent;

        public string ReviewContent {
            get { return _reviewContent; }
            internal set
            {
                if (_reviewContent != value)
                {
                    _reviewContent = value;
                    FirePropertyChanged("ReviewContent");
                }
            }
        }

        private DateTime? _reviewDueDate;

        public DateTime? ReviewDueDate {
            get { return _reviewDueDate; }
            internal set
            {
                if (_reviewDueDate != value)
                {
                    _reviewDueDate = value;
                    FirePropertyChanged("ReviewDueDate");
                }
            }
        }

        private ReviewKind _reviewReviewKind;

        public ReviewKind ReviewReviewKind {
            get { return _reviewReviewKind; }
            internal set
            {
                if (_reviewReviewKind != value)
                {
                    _reviewReviewKind = value;
                    FirePropertyChanged("ReviewReviewKind");
                }
            }
        }

        private string _reviewName;

        public string ReviewName {
            get { return _reviewName; }
            internal set
            {
                if (_reviewName != value)
                {
                    _reviewName = value;
                    FirePropertyChanged("ReviewName");
                }
            }
        }

        private EntityId _reviewId;

        public EntityId ReviewId {
            get { return _reviewId; }
            internal set
            {
                // The new id is always stored, but the event fires only in two cases. The first is
                // going from null to non-null. The second is when the old id is non-null and
                // EqualsIgnoreVersion with the new one returns false. Going from non-null to null
                // therefore depends on what EqualsIgnoreVersion returns for null.
                var oldValue = _reviewId;
                _reviewId = value;
                if (oldValue == null && _reviewId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_reviewId))
                {
                    FirePropertyChanged("ReviewId");
                }
            }
        }

        #region Element property
        private ElementStateViewModel _element;

        public ElementStateViewModel Element {
            get { return _element; }
            set
            {
                if (_element != value)
                {
                    _element = value;
                    // A non-null replacement is re-parented to this dialog before Validate runs
                    // and before the change is announced.
                    _element?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }
        #endregion

        private ObservableCompositeList _subElements;

        /// <summary>
        /// Must run after the constructor assigns RtfTextProperties, otherwise AddList would
        /// receive null.
        /// </summary>
        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(RtfTextProperties);
            _subElements = subElements;
        }

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }
        #region SubElementsSortCriteria property
        /// <summary>
        /// The sort order starts at Name until a caller changes it; neither copy method reads or
        /// writes it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;

        public TreeViewSortCriteria SubElementsSortCriteria {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }
        #endregion

        /// <summary>
        /// The private, mutable backing list. Callers see it only through the read-only
        /// RtfTextProperties wrapper and change it through CreateItemInRtfTextProperties and
        /// RemoveItemFromRtfTextProperties.
        /// </summary>
        readonly ViewModelCollection<RtfTextPropertyViewModel> _rtfTextProperties = new ViewModelCollection<RtfTextPropertyViewModel>();

        public ReviewCommentDialogModel()
        {
            // The read-only wrappers are views over the private lists, so later additions to those
            // lists show through them. InitSubElements is called last because it needs
            // RtfTextProperties to be set already.
            RtfTextProperties = new ReadOnlyObservableCollection<RtfTextPropertyViewModel>(_rtfTextProperties);
            ReviewAttachments = new ReadOnlyObservableCollection<ReviewAttachmentViewModel>(_reviewAttachments);

            InitSubElements();
        }
        
        /// <summary>
        /// Runs every per-property check in a fixed order. Each check reports its result to
        /// SetValidationError under the matching property name; as written, each passes a null
        /// error.
        /// </summary>
        protected override void Validate()
        {
            ValidateCumulativeReviewComments();
            ValidateIsNecessary();
            ValidateComment();
            ValidateReviewContent();
            ValidateReviewDueDate();
            ValidateReviewReviewKind();
            ValidateReviewName();
            ValidateReviewId();
            ValidateElement();
            ValidateRtfTextProperties();
            ValidateSubElementsSortCriteria();
            ValidateReviewAttachments();
            ValidateElementToReview();
            ValidateIsPaneContext();
            ValidateIsCurrentUserAssociated();
        }
        private void ValidateCumulativeReviewComments()
        {
            var validationError = (string) null;

            SetValidationError("CumulativeReviewComments", validationError);
        }
        private void ValidateIsNecessary()
        {
            var validationError = (string) null;

            SetValidationError("IsNecessary", validationError);
        }
        private void ValidateComment()
        {
            var validationError = (string) null;

            SetValidationError("Comment", validationError);
        }
        private void ValidateReviewContent()
        {
            var validationError = (string) null;

            SetValidationError("ReviewContent", validationError);
        }
        private void ValidateReviewDueDate()
        {
            var validationError = (string) null;

            SetValidationError("ReviewDueDate", validationError);
        }
        private void ValidateReviewReviewKind()
        {
            var validationError = (string) null;

            SetValidationError("ReviewReviewKind", validationError);
        }
        private void ValidateReviewName()
        {
            var validationError = (string) null;

            SetValidationError("ReviewName", validationError);
        }
        private void ValidateReviewId()
        {
            var validationError = (string) null;

            SetValidationError("ReviewId", validationError);
        }
        private void ValidateElement()
        {
            var validationError = (string) null;

            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// _element and _elementToReview are added even when they are null, so the returned list
        /// can contain null entries. Collection members follow the order they have in their lists.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var result = base.GetChildren();

            result.Add(_element);
            result.AddRange(_rtfTextProperties.Cast<ViewModel>());
            result.AddRange(_reviewAttachments.Cast<ViewModel>());
            result.Add(_elementToReview);

            return result;
        }

        /// <summary>
        /// Assigns the backing fields directly, without Validate or a change notification. Names
        /// not handled here go to the base class, and every child, whichever branch took it, is
        /// then parented to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel) childViewModel;
            }
            else if (propertyName == "RtfTextProperties")
            {
                _rtfTextProperties.Add((RtfTextPropertyViewModel) childViewModel);
            }
            else if (propertyName == "ReviewAttachments")
            {
                _reviewAttachments.Add((ReviewAttachmentViewModel) childViewModel);
            }
            else if (propertyName == "ElementToReview")
            {
                _elementToReview = (ElementToReviewViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Scalar values are assigned first through their setters, so each one that changes raises
        /// its own notification. A null Element or ElementToReview in the data clears the matching
        /// child; otherwise the factory reuses or creates a view model parented to this dialog.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var dialogData = (ReviewCommentDialogData) viewData;

            CumulativeReviewComments = dialogData.CumulativeReviewComments;
            IsNecessary = dialogData.IsNecessary;
            Comment = dialogData.Comment;
            ReviewContent = dialogData.ReviewContent;
            ReviewDueDate = dialogData.ReviewDueDate;
            ReviewReviewKind = dialogData.ReviewReviewKind;
            ReviewName = dialogData.ReviewName;
            ReviewId = dialogData.ReviewId;
            IsCurrentUserAssociated = dialogData.IsCurrentUserAssociated;

            Element = dialogData.Element != null
                ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, dialogData.Element)
                : null;

            // The two collections are synced from the data lists with this dialog passed as owner.
            _rtfTextProperties.CopyFromViewDataCollection(this, dialogData.RtfTextProperties);
            _reviewAttachments.CopyFromViewDataCollection(this, dialogData.ReviewAttachments);

            ElementToReview = dialogData.ElementToReview != null
                ? ViewModelFactory.GetOrCreate<ElementToReviewViewModel>(this, dialogData.ElementToReview)
                : null;
        }

        /// <summary>
        /// Only the user-editable parts go back. The RTF text properties, the review details and
        /// IsCurrentUserAssociated are left unchanged in the data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var dialogData = (ReviewCommentDialogData) viewData;

            dialogData.Comment = Comment;
            dialogData.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            dialogData.ReviewAttachments = _reviewAttachments.GetViewDataCollection<ReviewAttachmentViewData>();
            dialogData.ElementToReview = ElementToReview != null ? ElementToReview.GetViewData<ElementToReviewViewData>() : null;
        }

        /// <summary>
        /// Yields between zero and two ids: this model's own EntityId first, then ReviewId,
        /// skipping whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ReviewId != null)
            {
                yield return ReviewId;
            }
        }

        public ReadOnlyObservableCollection<RtfTextPropertyViewModel> RtfTextProperties { get; private set; }

        /// <summary>
        /// With localInitialization the item is built here and initialised against this dialog's
        /// EntityId; otherwise ViewModelService creates it. In both cases it joins the list with
        /// this dialog as owner and is returned to the caller.
        /// </summary>
        public RtfTextPropertyViewModel CreateItemInRtfTextProperties(bool localInitialization)
        {
            RtfTextPropertyViewModel result;

            if (localInitialization)
            {
                result = new RtfTextPropertyViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<RtfTextPropertyViewModel>(this, 0, null);
            }

            _rtfTextProperties.Add(this, result);

            return result;
        }

        /// <summary>
        /// Removes the item from the backing list, which RtfTextProperties and SubElements both
        /// reflect.
        /// </summary>
        public void RemoveItemFromRtfTextProperties(RtfTextPropertyViewModel item)
        {
            _rtfTextProperties.Remove(item);
        }

        private void ValidateRtfTextProperties()
        {
            var validationError = (string) null;

            SetValidationError("RtfTextProperties", validationError);
        }
        private void ValidateSubElementsSortCriteria()
        {
            var validationError = (string)null;

            SetValidationError("SubElementsSortCriteria", validationError);
        }

        private void ValidateIsPaneContext()
        {
            var validationError = (string) null;

            SetValidationError("IsPaneContext", validationError);
        }

        /// <summary>
        /// The backing list for ReviewAttachments. Unlike the RTF properties, it is written back in
        /// CopyToViewData.
        /// </summary>
        private readonly ViewModelCollection<ReviewAttachmentViewModel> _reviewAttachments = new ViewModelCollection<ReviewAttachmentViewModel>();

        public ReadOnlyObservableCollection<ReviewAttachmentViewModel> ReviewAttachments { get; private set; }
        private bool _isPaneContext;

        /// <summary>
        /// Neither copy method touches this flag, so it lives only in the view model and must be
        /// set by whoever opens the dialog.
        /// </summary>
        public bool IsPaneContext {
            get { return _isPaneContext; }
            set
            {
                if (_isPaneContext != value)
                {
                    _isPaneContext = value;
                    // setDirtyFlag is passed as false, unlike the other properties here.
                    FirePropertyChanged("IsPaneContext", setDirtyFlag: false);
                }
            }
        }

        /// <summary>
        /// Follows the same two creation paths as CreateItemInRtfTextProperties, but adds the item
        /// to the attachments list.
        /// </summary>
        public ReviewAttachmentViewModel CreateItemInReviewAttachments(bool localInitialization)
        {
            ReviewAttachmentViewModel result;

            if (localInitialization)
            {
                result = new ReviewAttachmentViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<ReviewAttachmentViewModel>(this, 0, null);
            }

            _reviewAttachments.Add(this, result);

            return result;
        }

        public void RemoveItemFromReviewAttachments(ReviewAttachmentViewModel item)
        {
            _reviewAttachments.Remove(item);
        }

        private void ValidateReviewAttachments()
        {
            var validationError = (string) null;

            SetValidationError("ReviewAttachments", validationError);
        }

        private ElementToReviewViewModel _elementToReview;

        /// <summary>
        /// Like Element, a non-null replacement is re-parented, Validate reruns, and the
        /// notification fires last.
        /// </summary>
        public ElementToReviewViewModel ElementToReview
        {
            get { return _elementToReview; }
            set
            {
                if (_elementToReview != value)
                {
                    _elementToReview = value;
                    _elementToReview?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("ElementToReview");
                }
            }
        }

        private void ValidateElementToReview()
        {
            var validationError = (string) null;

            SetValidationError("ElementToReview", validationError);
        }
        private bool _isCurrentUserAssociated;

        /// <summary>
        /// Loaded from the data in CopyFromViewData but never written back; unlike the other loaded
        /// values, it has a public setter.
        /// </summary>
        public bool IsCurrentUserAssociated {
            get { return _isCurrentUserAssociated; }
            set
            {
                if (_isCurrentUserAssociated != value)
                {
                    _isCurrentUserAssociated = value;
                    Validate();
                    FirePropertyChanged("IsCurrentUserAssociated");
                }
            }
        }

        private void ValidateIsCurrentUserAssociated()
        {
            var validationError = (string) null;

            SetValidationError("IsCurrentUserAssociated", validationError);
        }
    }
}
