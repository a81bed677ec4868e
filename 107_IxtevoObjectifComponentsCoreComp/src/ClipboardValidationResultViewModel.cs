/*
 * Presents the result of a clipboard validation: two key strings for a confirmation question and
 * caption, plus a collection of SimpleElementViewModel children for the valid clipboard elements.
 * The children live in a private ViewModelCollection that callers see only through a read-only
 * wrapper. Items enter through CreateItemInValidClipboardElements, AddChild or CopyFromViewData,
 * and leave through RemoveItemFromValidClipboardElements. GetChildren and AddChild let the base
 * framework walk and rebuild the child tree. CopyFromViewData and CopyToViewData move the keys and
 * the collection to and from a ClipboardValidationResultViewData.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Generated view model for ClipboardValidationResultViewData.
    /// </summary>
    [ViewModel(typeof(ClipboardValidationResultViewData))]
    public class ClipboardValidationResultViewModel : ValidatingViewModel
    {
        #region Properties

        private string _confirmQuestionKey;
        public string ConfirmQuestionKey
        {
            get
            {
                return _confirmQuestionKey;
            }
            // Keys compare by value, so an unchanged key skips both Validate and the change event.
            set
            {
                if (_confirmQuestionKey != value)
                {
                    var oldConfirmQuestionKey = _confirmQuestionKey;
                    _confirmQuestionKey = value;
                    Validate();
                    FirePropertyChanged(nameof(ConfirmQuestionKey));
                }
            }
        }

        private string _confirmCaptionKey;
        public string ConfirmCaptionKey
        {
            get
            {
                return _confirmCaptionKey;
            }
            set
            {
                if (_confirmCaptionKey != value)
                {
                    var oldConfirmCaptionKey = _confirmCaptionKey;
                    _confirmCaptionKey = value;
                    Validate();
                    FirePropertyChanged(nameof(ConfirmCaptionKey));
                }
            }
        }

        /// <summary>
        /// The read-only collection of valid clipboard elements.
        /// </summary>
        public ReadOnlyObservableCollection<SimpleElementViewModel> ValidClipboardElements { get; private set; }

        /// <summary>
        /// This is the backing store for ValidClipboardElements. The field initializer runs before
        /// the constructor body, so the collection already exists when the constructor wraps it.
        /// </summary>
        private readonly ViewModelCollection<SimpleElementViewModel> _validClipboardElements = new ViewModelCollection<SimpleElementViewModel>();

        /// <summary>
        /// Creates a new view model with InitNew if local init true, otherwise InitNew is called.
        /// </summary>
        /// <param name="localInitialization">Flag indicating whether the view model should be initialized locally or not.</param>
        /// <returns>The initialized view model</returns>
        public SimpleElementViewModel CreateItemInValidClipboardElements(bool localInitialization)
        {
            SimpleElementViewModel item;
            if (localInitialization)
            {
                item = new SimpleElementViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<SimpleElementViewModel>(this);
            }
            _validClipboardElements.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the item from the ClipboardValidationResult.ValidClipboardElements collection.
        /// </summary>
        /// <param name="item">Concerned item</param>
        public void RemoveItemFromValidClipboardElements(SimpleElementViewModel item)
        {
            // Removal goes through the backing collection, because the exposed wrapper is
            // read-only.
            _validClipboardElements.Remove(item);
        }

        #endregion Properties

        #region Constructors/Destructors

        public ClipboardValidationResultViewModel() : base()
        {
            // The read-only wrapper reflects later changes to _validClipboardElements, so it is
            // created once here and readers always see the current elements.
            ValidClipboardElements = new ReadOnlyObservableCollection<SimpleElementViewModel>(_validClipboardElements);
        }

        #endregion Constructors/Destructors

        #region ViewModelBase logic

        /// <summary>
        /// Covers three property names, including the element collection. Each check passes a null
        /// message to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateConfirmQuestionKey();
            ValidateConfirmCaptionKey();
            ValidateValidClipboardElements();
        }

        private void ValidateConfirmQuestionKey()
        {
            string result = null;
            SetValidationError(nameof(ConfirmQuestionKey), result);
        }

        private void ValidateConfirmCaptionKey()
        {
            string result = null;
            SetValidationError(nameof(ConfirmCaptionKey), result);
        }

        private void ValidateValidClipboardElements()
        {
            string result = null;
            SetValidationError(nameof(ValidClipboardElements), result);
        }

        /// <summary>
        /// Starts from the base list and appends every valid clipboard element, so the framework
        /// sees them as children of this model.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_validClipboardElements.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A child reported under the ValidClipboardElements name goes into the backing collection;
        /// any other property name is left to the base. In both cases the parent link is set after
        /// the child is stored.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ValidClipboardElements):
                    _validClipboardElements.Add((SimpleElementViewModel)childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (ClipboardValidationResultViewData)viewData;
            ConfirmQuestionKey = castedViewData.ConfirmQuestionKey;
            ConfirmCaptionKey = castedViewData.ConfirmCaptionKey;
            // The keys go through their setters and may run Validate. The element collection is
            // refreshed from the view data's ValidClipboardElements by ViewModelCollection, with
            // this model passed in.
            _validClipboardElements.CopyFromViewDataCollection(this, castedViewData.ValidClipboardElements);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (ClipboardValidationResultViewData)viewData;
            castedViewData.ConfirmQuestionKey = ConfirmQuestionKey;
            castedViewData.ConfirmCaptionKey = ConfirmCaptionKey;
            // Converts the current elements into a SimpleElementViewData collection for the view
            // data.
            castedViewData.ValidClipboardElements = _validClipboardElements.GetViewDataCollection<SimpleElementViewData>();
        }

        /// <summary>
        /// Only the model's own EntityId is observed; the child elements are not listed here.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #endregion ViewModelBase logic
    }
}
