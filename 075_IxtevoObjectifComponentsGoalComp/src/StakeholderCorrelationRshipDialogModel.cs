/*
 * Backs a dialog for a stakeholder correlation relationship. CopyFromViewData loads Content,
 * Effect, Name and an Element child view model from a StakeholderCorrelationRshipDialogData, then
 * works out whether the element carries user properties other than the filtered Role type.
 * CopyToViewData writes the three strings and the element's view data back. The string and Element
 * setters re-run the full Validate pass and notify, while IsReadOnly only notifies.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;



namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(StakeholderCorrelationRshipDialogData))]
    public class StakeholderCorrelationRshipDialogModel : ValidatingViewModel
    {
        #region FilteredPropertyTypes
        /// <summary>
        ///     Holds the filter paths for the element's userdefined fields.
        /// </summary>
        public string[] FilteredPropertyTypes { get; private set; }

        /// <summary>
        /// Raw property type names to filter out; the constructor derives FilteredPropertyTypes
        /// from this list, and CopyFromViewData compares user property names against these
        /// unanchored entries.
        /// </summary>
        private List<string> _FilteredPropertyTypesInternal = new List<string>()
                                                         {
                                                             @"Role"
                                                             };
        #endregion

        
        #region Element
        /// <summary>
        ///     Holds the Stakeholder Correlation Rship Dialog's Element.
        /// </summary>
        public ElementViewModel Element
        {
            get
            {
                return _element;
            }
            set
            {
                // Reference comparison, so a distinct instance always replaces the current element
                // and is parented to this dialog before Validate and the notification.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;
                    if ((null != _element))
                    {
                        _element.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("Element");
                }
            }
        }
        private ElementViewModel _element;
        #endregion

        /// <summary>
        ///     Constructor used by the Factory. DO NOT REMOVE.
        /// </summary>
        public StakeholderCorrelationRshipDialogModel()
            : base()
        {

            // Wraps each entry in ^ and $, so Role becomes ^Role$; ToArray builds a new array here
            // once, so later edits to the internal list do not change it.
            FilteredPropertyTypes = (from prop in _FilteredPropertyTypesInternal
                                    select "^" + prop + "$").ToArray();
        }

        /// <summary>
        /// Runs all seven per-property checks each time a validating setter stores a new value; the
        /// IsReadOnly setter does not call it.
        /// </summary>
        protected override void Validate()
        {
            ValidateElement();
            ValidateContent();
            ValidateEffect();
            ValidateName();
            ValidateFilteredPropertyTypes();
            ValidateHasFilteredUserPropertyValues();
            ValidateIsReadOnly();
        }

        /// <summary>
        /// Each Validate method in this class passes a null message to SetValidationError under its
        /// own property name.
        /// </summary>
        private void ValidateElement()
        {
            string msg = null;
            SetValidationError("Element", msg);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Appends the element field even when it is null, so the list is always one entry
            // longer than the base list.
            List<ViewModel> tmp = base.GetChildren();
            tmp.Add(this._element);
            return tmp;
        }

        /// <summary>
        /// Writes the field directly, skipping Validate and the Element notification; other
        /// property names go to the base class, and the child is parented to this dialog in every
        /// case.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch(propertyName)
            {
                case "Element":
                    this._element = (ElementViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        #region HasFilteredUserPropertyValues
        /// <summary>
        ///     Holds the Stakeholder Correlation Rship Dialog's HasFilteredUserPropertyValues.
        /// </summary>
        public bool HasFilteredUserPropertyValues { get; private set; }
        #endregion
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if viewData is not a
            // StakeholderCorrelationRshipDialogData.
            StakeholderCorrelationRshipDialogData data = (StakeholderCorrelationRshipDialogData) viewData;
            this.Content = data.Content;
            this.Effect = data.Effect;
            this.Name = data.Name;
            // A null element in the data clears Element; otherwise ViewModelFactory supplies the
            // view model and the Element setter parents it.
            this.Element = (null != data.Element ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null);
            // When the element is null or reports no user property values,
            // HasFilteredUserPropertyValues keeps whatever it held before instead of being reset.
            if (null != this.Element && this.Element.HasUserPropertyValues)
            {
                // Takes the set difference of the element's property type names minus the raw
                // filter list; it is case-sensitive and drops duplicates. Names {Role, Priority}
                // leave {Priority} and give true, while {Role, Role} leave nothing and give false.
                this.HasFilteredUserPropertyValues = (from cur in this.Element.UserProperties
                                                      select cur.PropertyTypeName).Except
                                                      (this._FilteredPropertyTypesInternal).Any();
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if viewData is not a
            // StakeholderCorrelationRshipDialogData.
            StakeholderCorrelationRshipDialogData data = (StakeholderCorrelationRshipDialogData) viewData;
            data.Content = this.Content;
            data.Effect = this.Effect;
            data.Name = this.Name;
            // The element is converted back through its own GetViewData; a null element writes
            // null.
            data.Element = (null != this.Element ? this.Element.GetViewData<ElementViewData>() : null);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Observes only the dialog's own id, and yields nothing when that id is null.
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }
        #region Content
        /// <summary>
        ///     Holds the Stakeholder Correlation Rship Dialog's Content.
        /// </summary>
        public string Content
        {
            get
            {
                return _content;
            }
            set
            {
                // Value comparison of strings: null to "" counts as a change, and equal text in
                // another instance does not.
                if (_content != value)
                {
                    var oldValue = _content;
                    _content = value;
                    Validate();
                    FirePropertyChanged("Content");
                }
            }
        }
        private string _content;
        #endregion

        #region Effect
        /// <summary>
        ///     Holds the Stakeholder Correlation Rship Dialog's Effect.
        /// </summary>
        public string Effect
        {
            get
            {
                return _effect;
            }
            set
            {
                // Same compare, store, validate, notify order as Content.
                if (_effect != value)
                {
                    var oldValue = _effect;
                    _effect = value;
                    Validate();
                    FirePropertyChanged("Effect");
                }
            }
        }
        private string _effect;
        #endregion

        #region Name
        /// <summary>
        ///     Holds the Stakeholder Correlation Rship Dialog's Name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Same order as Content; the name is validated by ValidateName in the full pass.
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

        /// <summary>
        /// Passes a null message for Content, like every other check in this class.
        /// </summary>
        private void ValidateContent()
        {
            string msg = null;
            SetValidationError("Content", msg);
        }

        private void ValidateEffect()
        {
            string msg = null;
            SetValidationError("Effect", msg);
        }

        private void ValidateName()
        {
            string msg = null;
            SetValidationError("Name", msg);
        }

        private void ValidateFilteredPropertyTypes()
        {
            string msg = null;
            SetValidationError("FilteredPropertyTypes", msg);
        }

        /// <summary>
        /// Passes a null message for HasFilteredUserPropertyValues, which only CopyFromViewData
        /// sets through its private setter.
        /// </summary>
        private void ValidateHasFilteredUserPropertyValues()
        {
            string msg = null;
            SetValidationError("HasFilteredUserPropertyValues", msg);
        }

        #region IsReadOnly
        /// <summary>
        ///     Holds the Stakeholder Correlation Rship Dialog's IsReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                // Notifies without calling Validate, so ValidateIsReadOnly runs only when another
                // property changes.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        private bool _isReadOnly;
        #endregion
        private void ValidateIsReadOnly()
        {
            string msg = null;
            SetValidationError("IsReadOnly", msg);
        }
    }
}
