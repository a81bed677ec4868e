/*
 * Holds the state of a dialog for commenting on a multi review and mirrors it to and from a
 * MultiReviewCommentDialogData view data object. CopyFromViewData fills the properties through
 * their setters, so each changed value raises a change notification. CopyToViewData sends back
 * only the editable parts: the comment text, the element and the attachments. The element and the
 * attachment items are child view models parented to this instance, routed in by AddChild and
 * listed by GetChildren. Validate runs one check per property, and each check records a null
 * error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute pairs this view model with MultiReviewCommentDialogData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(MultiReviewCommentDialogData))]
    public class MultiReviewCommentDialogModel : ValidatingViewModel
    {
        private bool _isNecessary;
        
        /// <summary>
        /// The setter is internal, so the property is read-only outside the assembly; it raises
        /// IsNecessary only when the value really changes.
        /// </summary>
        public bool IsNecessary
        {
            get
            {
                return _isNecessary;
            }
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
        
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                // Strings are compared by value, so setting the same text again does nothing:
                // there is no validation run and no notification.
                if (_comment != value)
                {
                    _comment = value;
                    // Validation runs before the notification, so listeners reacting to Comment
                    // already see the updated validation errors.
                    Validate();
                    FirePropertyChanged("Comment");
                }
            }
        }
        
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
        
        private string _multiReviewContent;
        
        /// <summary>
        /// Gets the MultiReviewContent.
        /// </summary>
        public string MultiReviewContent
        {
            get
            {
                return _multiReviewContent;
            }
            internal set
            {
                if (_multiReviewContent != value)
                {
                    _multiReviewContent = value;
                    FirePropertyChanged("MultiReviewContent");
                }
            }
        }
        
        private DateTime? _multiReviewDueDate;
        
        /// <summary>
        /// Gets the MultiReviewDueDate.
        /// </summary>
        public DateTime? MultiReviewDueDate
        {
            get
            {
                return _multiReviewDueDate;
            }
            internal set
            {
                if (_multiReviewDueDate != value)
                {
                    _multiReviewDueDate = value;
                    FirePropertyChanged("MultiReviewDueDate");
                }
            }
        }
        
        private ReviewKind _multiReviewReviewKind;
        
        /// <summary>
        /// Gets the MultiReviewReviewKind.
        /// </summary>
        public ReviewKind MultiReviewReviewKind
        {
            get
            {
                return _multiReviewReviewKind;
            }
            internal set
            {
                if (_multiReviewReviewKind != value)
                {
                    _multiReviewReviewKind = value;
                    FirePropertyChanged("MultiReviewReviewKind");
                }
            }
        }
        
        private string _multiReviewName;
        
        /// <summary>
        /// Gets the MultiReviewName.
        /// </summary>
        public string MultiReviewName
        {
            get
            {
                return _multiReviewName;
            }
            internal set
            {
                if (_multiReviewName != value)
                {
                    _multiReviewName = value;
                    FirePropertyChanged("MultiReviewName");
                }
            }
        }
        
        private EntityId _multiReviewId;
        
        /// <summary>
        /// Gets the MultiReviewId.
        /// </summary>
        public EntityId MultiReviewId
        {
            get
            {
                return _multiReviewId;
            }
            // A change is judged by EntityId.EqualsIgnoreVersion. If the new id differs from the
            // old one only in its version, the field is still replaced but no MultiReviewId
            // notification is raised. Going from null to a non-null id always notifies.
            internal set
            {
                EntityId oldValue = _multiReviewId;
                _multiReviewId = value;
                if (oldValue == null && _multiReviewId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_multiReviewId))
                {
                    FirePropertyChanged("MultiReviewId");
                }
            }
        }
        
        private ElementStateViewModel _element;
        
        /// <summary>
        /// Gets or sets the Element.
        /// </summary>
        public ElementStateViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Compares by reference, so assigning a different instance with equal content
                // still counts as a change.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    if (_element != null)
                    {
                        // Parents the new element to this model; the previous element is not
                        // detached here.
                        _element.SetParentViewModel(this);
                    }
                    // Runs the full Validate, not just ValidateElement, so the error entry of
                    // every property is refreshed.
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }
        
        /// <summary>
        /// Mutable backing list for the attachments. Outside code sees it only through the
        /// read-only wrapper MultiReviewAttachments and changes it through
        /// CreateItemInMultiReviewAttachments and RemoveItemFromMultiReviewAttachments.
        /// </summary>
        private readonly ViewModelCollection<MultiReviewAttachmentViewModel> _multiReviewAttachments =
            new ViewModelCollection<MultiReviewAttachmentViewModel>();
        
        /// <summary>
        /// Gets the multi review attachments.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<MultiReviewAttachmentViewModel> MultiReviewAttachments { get; private set; }
        
        public MultiReviewCommentDialogModel()
        {
            // The wrapper is a live view of _multiReviewAttachments, so additions and removals
            // appear in MultiReviewAttachments and raise its collection change events.
            MultiReviewAttachments = new System.Collections.ObjectModel.ReadOnlyObservableCollection<MultiReviewAttachmentViewModel>(_multiReviewAttachments);
        }
        
        /// <summary>
        /// Calls the per-property checks in a fixed order, one for each of the ten exposed
        /// properties.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsNecessary();
            ValidateComment();
            ValidateCumulativeReviewComments();
            ValidateMultiReviewContent();
            ValidateMultiReviewDueDate();
            ValidateMultiReviewReviewKind();
            ValidateMultiReviewName();
            ValidateMultiReviewId();
            ValidateElement();
            ValidateMultiReviewAttachments();
        }
        
        /// <summary>
        /// Every Validate method here has the same shape: it computes an error string and passes it
        /// to SetValidationError under the property's name. Here the error stays null.
        /// </summary>
        private void ValidateIsNecessary()
        {
            string error = null;
            
            SetValidationError("IsNecessary", error);
        }
        
        private void ValidateComment()
        {
            string error = null;
            
            SetValidationError("Comment", error);
        }
        
        private void ValidateCumulativeReviewComments()
        {
            string error = null;
            
            SetValidationError("CumulativeReviewComments", error);
        }
        
        private void ValidateMultiReviewContent()
        {
            string error = null;
            
            SetValidationError("MultiReviewContent", error);
        }
        
        private void ValidateMultiReviewDueDate()
        {
            string error = null;
            
            SetValidationError("MultiReviewDueDate", error);
        }
        
        private void ValidateMultiReviewReviewKind()
        {
            string error = null;
            
            SetValidationError("MultiReviewReviewKind", error);
        }
        
        private void ValidateMultiReviewName()
        {
            string error = null;
            
            SetValidationError("MultiReviewName", error);
        }
        
        private void ValidateMultiReviewId()
        {
            string error = null;
            
            SetValidationError("MultiReviewId", error);
        }
        
        private void ValidateElement()
        {
            string error = null;
            
            SetValidationError("Element", error);
        }
        
        /// <summary>
        /// Extends the base list with the element, followed by every attachment in collection
        /// order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> result = base.GetChildren();
            result.Add(_element);
            result.AddRange(_multiReviewAttachments.Cast<ViewModel>());
            return result;
        }
        
        /// <summary>
        /// Attaches a child by property name. "Element" and "MultiReviewAttachments" are stored
        /// directly in their backing fields, which bypasses the Element setter, so no validation or
        /// notification happens. Any other name goes to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel) childViewModel;
            }
            else
            {
                if (propertyName == "MultiReviewAttachments")
                {
                    _multiReviewAttachments.Add((MultiReviewAttachmentViewModel) childViewModel);
                }
                else
                {
                    base.AddChild(childViewModel, propertyName);
                }
            }
            // Runs for every branch, including names handled by the base class, so each added
            // child ends up with this model as its parent.
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Casts to MultiReviewCommentDialogData; view data of any other type throws
        /// InvalidCastException.
        /// </summary>
        protected override void CopyFromViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            MultiReviewCommentDialogData data = (MultiReviewCommentDialogData) viewData;
            // The assignments go through the setters, so only values that differ raise
            // notifications. The Comment and Element setters each also trigger a full Validate.
            IsNecessary = data.IsNecessary;
            Comment = data.Comment;
            
            CumulativeReviewComments = data.CumulativeReviewComments;
            MultiReviewContent = data.MultiReviewContent;
            MultiReviewDueDate = data.MultiReviewDueDate;
            MultiReviewReviewKind = data.MultiReviewReviewKind;
            MultiReviewName = data.MultiReviewName;
            MultiReviewId = data.MultiReviewId;
            // A null element in the data clears Element; otherwise the view model comes from
            // ViewModelFactory.GetOrCreate, with this model as owner.
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, data.Element) : null;
            _multiReviewAttachments.CopyFromViewDataCollection(this, data.MultiReviewAttachments);
        }
        
        /// <summary>
        /// Writes back only Comment, Element and the attachments; the other properties have
        /// internal setters and are not copied out.
        /// </summary>
        protected override void CopyToViewData(RiaFramework.RiaViewData.ViewData viewData)
        {
            MultiReviewCommentDialogData data = (MultiReviewCommentDialogData) viewData;
            data.Comment = Comment;
            // A null Element is written out as a null ElementStateViewData.
            data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            data.MultiReviewAttachments = _multiReviewAttachments.GetViewDataCollection<MultiReviewAttachmentViewData>();
        }
        
        /// <summary>
        /// Lazy iterator that yields this model's own EntityId first and then MultiReviewId,
        /// skipping either one when it is null. With both null it yields nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (MultiReviewId != null)
            {
                yield return MultiReviewId;
            }
        }

        /// <summary>
        /// Creates (or adds) an item in the collection property "MultiReviewAttachments".
        /// </summary>
        /// <param name="localInitialization">Determines whether the new item should be fetched from
        /// server or initialized locally</param>
        /// <returns>The new created item</returns>
        public MultiReviewAttachmentViewModel CreateItemInMultiReviewAttachments(bool localInitialization)
        {
            MultiReviewAttachmentViewModel viewModel;
            // When true, the item is built on the client with InitNew and tied to this model's
            // EntityId; when false, ViewModelService.InitViewModel creates it instead.
            if (localInitialization)
            {
                viewModel = new MultiReviewAttachmentViewModel();
                viewModel.InitNew(base.EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<MultiReviewAttachmentViewModel>(this, 0, null);
            }
            // The new item is added with this model as owner whichever way it was created, and the
            // same instance is returned to the caller.
            _multiReviewAttachments.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes an item from the collection property "MultiReviewAttachments".
        /// </summary>
        /// <param name="item">The item to remove</param>
        public void RemoveItemFromMultiReviewAttachments(MultiReviewAttachmentViewModel item)
        {
            // Removes the item from the backing list, so it also disappears from
            // MultiReviewAttachments.
            _multiReviewAttachments.Remove(item);
        }

        private void ValidateMultiReviewAttachments()
        {
            string error = null;
            SetValidationError("MultiReviewAttachments", error);
        }
    }
}
