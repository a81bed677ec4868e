/*
 * Pane view model that pairs an editable comment with an ElementStateViewModel child. Both values
 * go both ways. CopyFromViewData sets Comment and gets or creates the element through
 * ViewModelFactory. CopyToViewData writes Comment back and asks the element for its own view data.
 * Both setters rerun the whole Validate before notifying. AddChild sets the element field
 * directly, with no validation and no notification.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// A paneview for instances of persistent class <see cref="Ixtevo.Objectif.CoreComponentModel.MultiReviewPaneComment"/>.
    /// </summary>
    [ViewModel(typeof(Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MultiReviewPaneCommentViewData))]
    
    public partial class MultiReviewPaneCommentViewModel : ValidatingViewModel 
    {
        #region Fields

        private string _comment;
        private ElementStateViewModel _element;

        #endregion Fields

        #region Properties
        
        /// <summary>
        /// Get and set the value of the property "Comment".
        /// </summary>
        public string Comment
        {
            get
            {
                return _comment;
            }
            set
            {
                if (_comment != value)
                {
                    #pragma warning disable CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    #pragma warning disable CS1030 // #warning: 'Property is read only!'
                    #warning Property is read only!
                    #pragma warning restore CS1030 // #warning: 'Property is read only!'
                    #pragma warning restore CS0162 // Nicht erreichbarer Code wurde entdeckt. Source:
                    _comment = value;
                    Validate();
                    // The notification follows Validate, so errors are already updated when
                    // bindings refresh.
                    FirePropertyChanged(nameof(Comment));
                }
            }
        }
        
        /// <summary>
        /// Provides and sets the viewmodel referenced by <see cref="Element"/>.
        /// </summary>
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
                    // Only a non-null element is parented. Clearing it just stores null.
                    if (_element != null)
                    {
                        _element.SetParentViewModel(this);
                    }
                    // Validate covers the whole model, so the errors for both Comment and Element
                    // are refreshed.
                    Validate();
                    FirePropertyChanged(nameof(Element));
                }
            }
        }
        #endregion Properties

        /// <summary>
        /// Initializes a new instance of <see cref="MultiReviewPaneCommentViewModel"/>.
        /// </summary>
        public MultiReviewPaneCommentViewModel() 
        {
        }

        #region Validation

        protected override void Validate()
        {
            ValidateComment();
            ValidateElement();
        }


        private void ValidateComment()
        { 
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Always passes null, so Comment carries no validation error from this check.
            SetValidationError(nameof(Comment), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }


        private void ValidateElement()
        {
            #pragma warning disable IDE0059   // Unnötige Zuweisung eines Werts
            string error = null; 
            // Always passes null, including when Element is null.
            SetValidationError(nameof(Element), error);
            #pragma warning restore IDE0059   // Unnötige Zuweisung eines Werts
        }
        #endregion Validation

        protected override List<ViewModel> GetChildren()
        {
            var ret = base.GetChildren();
            // The list gets null when no element is set.
            ret.Add(_element);
            return ret;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(Element):
                    // Bypasses the setter, so Validate does not run and Element raises no
                    // PropertyChanged.
                    _element = (ElementStateViewModel) childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MultiReviewPaneCommentViewData)viewData;
            // Comment is set first, then Element. When both change, Validate runs twice.
            Comment = castedData.Comment;
            Element = castedData.Element == null ? null : ViewModelFactory.GetOrCreate<ElementStateViewModel>(this, castedData.Element);
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var castedData = (Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MultiReviewPaneCommentViewData)viewData;
            castedData.Comment = Comment;
            // A missing element is written back as null. Otherwise the child supplies its current
            // ElementStateViewData.
            castedData.Element = Element == null ? null : Element.GetViewData<Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
