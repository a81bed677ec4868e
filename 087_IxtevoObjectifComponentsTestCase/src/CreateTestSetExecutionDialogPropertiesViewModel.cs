/*
 * Backs the dialog's properties page, which holds a required Name plus child models for an
 * element, its variation, a variation configuration view and a dialog history view. Every setter
 * parents its child, reruns Validate and then raises its change, and only the Name check can
 * produce an error. When data is loaded, the model also computes HasFilteredUserPropertyValues.
 * That value shows whether the element has user properties whose type names lie outside a fixed
 * filter list. The same list is exposed as anchored patterns in FilteredPropertyTypes.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    [ViewModelAttribute(typeof(CreateTestSetExecutionDialogPropertiesViewData))]
    public class CreateTestSetExecutionDialogPropertiesViewModel : ValidatingViewModel
    {
        /// <summary>
        /// Set once by the constructor from the filter list, with each name wrapped in ^ and $; for
        /// example, "ScheduledDate" becomes "^ScheduledDate$", which matches only the whole string
        /// when read as a regular expression.
        /// </summary>
        public string[] FilteredPropertyTypes { get; private set; }

        /// <summary>
        /// Assigned only in CopyFromViewData, and only when Element is set and reports user
        /// property values; otherwise it keeps its current value, which is false on a new model.
        /// </summary>
        public bool HasFilteredUserPropertyValues { get; private set; }

        #region Name
        /// <summary>
        /// Gets or sets Name
        /// </summary>
        public string Name
        {
            get { return _name; }
            // Every change is accepted, even to null or whitespace; Validate then records the
            // localized empty-name error before listeners hear of the change.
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
        private string _name;
        #endregion

        #region Element
        /// <summary>
        /// Gets or sets Element
        /// </summary>
        public ElementStateViewModel Element
        {
            get { return _element; }
            // The comparison is by reference; a new element is parented here first, so it is
            // already attached when Validate and the change event run.
            set
            {
                if (_element != value)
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
        private ElementStateViewModel _element;
        #endregion

        #region ElementVariation
        /// <summary>
        /// Gets or sets ElementVariation
        /// </summary>
        public ElementVariationViewModel ElementVariation
        {
            get { return _elementVariation; }
            set
            {
                if (_elementVariation != value)
                {
                    _elementVariation = value;
                    if (_elementVariation != null)
                    {
                        _elementVariation.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ElementVariation");
                }
            }
        }
        private ElementVariationViewModel _elementVariation;

        /// <summary>
        /// Passes a null message, so the element, the variation and the other child views are never
        /// flagged, whether they are set or null.
        /// </summary>
        private void ValidateElement()
        {
            string errorMessage = null;
            SetValidationError("Element", errorMessage);
        }

        private void ValidateElementVariation()
        {
            string errorMessage = null;
            SetValidationError("ElementVariation", errorMessage);
        }
        #endregion

        /// <summary>
        /// Lists the four child fields after the base children, including any that are null.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.Add(_element);
            children.Add(_elementVariation);
            children.Add(_elementVariationConfigurationView);
            children.Add(_elementDialogHistoryView);
            return children;
        }

        /// <summary>
        /// Validate runs before any data is loaded, so a new model starts with the empty-name error
        /// because _name is still null. The filter list is already filled at this point, since
        /// field initializers run before the constructor body.
        /// </summary>
        public CreateTestSetExecutionDialogPropertiesViewModel()
        {
            this.Validate();
            FilteredPropertyTypes = _filteredPropertyTypesInternal.Select(prop => "^" + prop + "$").ToArray();
        }

        /// <summary>
        /// Property type names that do not count toward HasFilteredUserPropertyValues; Except
        /// compares them with the default string comparer, which is exact and case-sensitive.
        /// </summary>
        private List<string> _filteredPropertyTypesInternal = new List<string> { "ScheduledDate", "Description" };

        private void ValidateFilteredPropertyTypes()
        {
            string errorMessage = null;
            SetValidationError("FilteredPropertyTypes", errorMessage);
        }

        /// <summary>
        /// A null, empty or whitespace-only name such as "  " gets the localized
        /// GenericDialog_Validation_NameIsEmpty message; any other text passes null instead.
        /// </summary>
        private void ValidateName()
        {
            string errorMessage = null;
            if (string.IsNullOrWhiteSpace(_name))
            {
                errorMessage = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
            }
            SetValidationError("Name", errorMessage);
        }

        /// <summary>
        /// The order affects only the sequence of SetValidationError calls, because each check
        /// looks at its own property alone.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateElement();
            ValidateElementVariation();
            ValidateElementVariationConfigurationView();
            ValidateFilteredPropertyTypes();
            ValidateHasFilteredUserPropertyValues();
            ValidateElementDialogHistoryView();
        }

        /// <summary>
        /// Every assignment goes through a setter, so one load can run Validate up to five times,
        /// once per value that changes. The filter test runs last so that it sees the Element that
        /// was just assigned.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            CreateTestSetExecutionDialogPropertiesViewData data = (CreateTestSetExecutionDialogPropertiesViewData)viewData;
            Name = data.Name;
            Element = data.Element != null ? this.GetOrCreate<ElementStateViewModel>(data.Element) : null;
            ElementVariation = data.ElementVariation != null ? this.GetOrCreate<ElementVariationViewModel>(data.ElementVariation) : null;
            ElementVariationConfigurationView = data.ElementVariationConfigurationView != null ? this.GetOrCreate<ElementVariationConfigurationViewModel>(data.ElementVariationConfigurationView) : null;
            ElementDialogHistoryView = data.ElementDialogHistoryView != null ? this.GetOrCreate<ElementDialogHistoryViewModel>(data.ElementDialogHistoryView) : null;
            if (Element != null)
            {
                if (Element.HasUserPropertyValues)
                {
                    // Takes the set difference of the property type names against the filter list.
                    // Names ScheduledDate and Owner leave Owner, giving true; names Description
                    // and ScheduledDate leave nothing, giving false. Except also drops duplicates,
                    // which does not change the Any result.
                    HasFilteredUserPropertyValues = Element.UserProperties.Select(cur => cur.PropertyTypeName).Except(_filteredPropertyTypesInternal).Any();
                }
            }
        }

        /// <summary>
        /// Writes back only the name, element, variation and configuration view; the derived filter
        /// values stay local to this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            CreateTestSetExecutionDialogPropertiesViewData data = (CreateTestSetExecutionDialogPropertiesViewData)viewData;
            data.Name = Name;
            data.Element = Element != null ? Element.GetViewData<ElementStateViewData>() : null;
            data.ElementVariation = ElementVariation != null ? ElementVariation.GetViewData<ElementVariationViewData>() : null;
            data.ElementVariationConfigurationView = ElementVariationConfigurationView != null ? ElementVariationConfigurationView.GetViewData<ElementVariationConfigurationViewData>() : null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Stores the child by property name directly in its field, without Validate or a change
        /// event. Unknown names fall through to the base, and every child is then parented to this
        /// model.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                _element = (ElementStateViewModel)childViewModel;
            }
            else
            if (propertyName == "ElementVariation")
            {
                _elementVariation = (ElementVariationViewModel)childViewModel;
            }
            else
            if (propertyName == "ElementVariationConfigurationView")
            {
                _elementVariationConfigurationView = (ElementVariationConfigurationViewModel)childViewModel;
            }
            else
            if (propertyName == "ElementDialogHistoryView")
            {
                _elementDialogHistoryView = (ElementDialogHistoryViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        private void ValidateHasFilteredUserPropertyValues()
        {
            string errorMessage = null;
            SetValidationError("HasFilteredUserPropertyValues", errorMessage);
        }

        #region ElementVariationConfigurationView
        /// <summary>
        /// Gets or sets ElementVariationConfigurationView
        /// </summary>
        public ElementVariationConfigurationViewModel ElementVariationConfigurationView
        {
            get { return _elementVariationConfigurationView; }
            set
            {
                if (_elementVariationConfigurationView != value)
                {
                    _elementVariationConfigurationView = value;
                    if (_elementVariationConfigurationView != null)
                    {
                        _elementVariationConfigurationView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ElementVariationConfigurationView");
                }
            }
        }
        private ElementVariationConfigurationViewModel _elementVariationConfigurationView;

        private void ValidateElementVariationConfigurationView()
        {
            string errorMessage = null;
            SetValidationError("ElementVariationConfigurationView", errorMessage);
        }
        #endregion

        #region ElementDialogHistoryView
        /// <summary>
        /// Gets or sets ElementDialogHistoryView
        /// </summary>
        public ElementDialogHistoryViewModel ElementDialogHistoryView
        {
            get { return _elementDialogHistoryView; }
            // The setter is private, so outside code cannot replace the history view; it is filled
            // from view data or through AddChild.
            private set
            {
                if (_elementDialogHistoryView != value)
                {
                    _elementDialogHistoryView = value;
                    if (_elementDialogHistoryView != null)
                    {
                        _elementDialogHistoryView.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("ElementDialogHistoryView");
                }
            }
        }
        private ElementDialogHistoryViewModel _elementDialogHistoryView;

        private void ValidateElementDialogHistoryView()
        {
            string errorMessage = null;
            SetValidationError("ElementDialogHistoryView", errorMessage);
        }
        #endregion
    }
}
