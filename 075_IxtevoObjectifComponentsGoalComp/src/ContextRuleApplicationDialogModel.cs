/*
 * Keeps the editable state of a dialog that creates a rule: a name, a description, tab position
 * settings, a read-only flag and one child ElementViewModel. State comes in from a
 * ContextRuleApplicationDialogData in CopyFromViewData, where each value passes through its
 * setter. It goes out in CopyToViewData, which also converts the child element back to an
 * ElementViewData. Each setter except the IsReadOnly setter validates first and notifies second.
 * The element child is parented to this dialog whether it arrives through its setter or through
 * AddChild, and GetChildren lists it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    /// <summary>
    ///   Dialog to create new rule with name and element from model
    /// </summary>
    [ViewModel(typeof(ContextRuleApplicationDialogData))]
    public class ContextRuleApplicationDialogModel : ValidatingViewModel
    {
        private string _name;
        private ElementViewModel _element;
        private string _description;
        private string _tabPositionSettings;
        private bool _isReadOnly;
        
        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // An unchanged value skips everything below, so assigning the current Name raises
                // no change event and triggers no validation.
                if (this._name != value)
                {
                    var oldValue = this._name;
                    this._name = value;
                    // Refreshing validation before FirePropertyChanged means handlers of the Name
                    // event already see the updated validation state.
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public ElementViewModel Element
        {
            get
            {
                return this._element;
            }
            set
            {
                if (this._element != value)
                {
                    this._element = value;
                // Only a non-null element is linked to this dialog as parent; clearing Element
                // simply stores null and still validates and notifies.
                if (this._element != null)
                {
                    this._element.SetParentViewModel(this);
                }
                    this.Validate();
                    this.FirePropertyChanged("Element");
                }
            }
        }

        /// <summary>
        /// Calls all five property validators in this order on every change, so each property's
        /// validation entry is rewritten, not only the entry of the property that changed.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateName();
            this.ValidateElement();
            this.ValidateDescription();
            this.ValidateTabPositionSettings();
            this.ValidateIsReadOnly();
        }
        
        private void ValidateName()
        {
            string result = null;
            this.SetValidationError("Name", result);
        }
        
        private void ValidateElement()
        {
            string result = null;
            this.SetValidationError("Element", result);
        }

        /// <summary>
        /// Appends the element field to the base child list.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(this._element);
            return result;
        }

        /// <summary>
        /// When the framework attaches a child named "Element", it is stored in the field without
        /// the setter, so Validate and the Element change event do not run. Any other property name
        /// is handed to the base class.
        /// </summary>
        protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "Element")
            {
                this._element = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Runs for every branch, so each attached child gets this dialog as parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads from the typed view data; passing a different ViewData type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (ContextRuleApplicationDialogData)viewData;
            // These assignments go through the setters in order, so if Name, Description,
            // TabPositionSettings and Element all change, Validate runs four times with four
            // change events.
            this.Name = typedViewData.Name;
            this.Description = typedViewData.Description;
            this.TabPositionSettings = typedViewData.TabPositionSettings;
            // A null element clears Element; otherwise ViewModelFactory.GetOrCreate returns the
            // ElementViewModel for that view data, with this dialog passed in.
            this.Element = typedViewData.Element == null? null : 
                ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element);
        }

        /// <summary>
        /// Copies the state back into the typed view data, turning Element into its ElementViewData
        /// through GetViewData, or null when there is no element.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (ContextRuleApplicationDialogData)viewData;
            typedViewData.Name = this.Name;
            typedViewData.Description = this.Description;
            typedViewData.Element = this.Element == null? null : this.Element.GetViewData<ElementViewData>();
            typedViewData.TabPositionSettings = this.TabPositionSettings;
        }
        
        public string Description
        {
            get
            {
                return this._description;
            }
            set
            {
                if (this._description != value)
                {
                    var oldValue = this._description;
                    this._description = value;
                    this.Validate();
                    this.FirePropertyChanged("Description");
                }
            }
        }
        
        private void ValidateDescription()
        {
            string result = null;
            this.SetValidationError("Description", result);
        }
        
        /// <summary>
        /// Yields this model's EntityId only when it is not null, so a model with no id observes
        /// nothing.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
        }

        public string TabPositionSettings
        {
            get
            {
                return this._tabPositionSettings;
            }
            set
            {
                if (this._tabPositionSettings != value)
                {
                    var oldValue = this._tabPositionSettings;
                    this._tabPositionSettings = value;
                    this.Validate();
                    this.FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        
        private void ValidateTabPositionSettings()
        {
            string result = null;
            this.SetValidationError("TabPositionSettings", result);
        }

        public bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
            set
            {
                // This setter checks for change and notifies, but unlike the other setters it does
                // not rerun Validate.
                if (this._isReadOnly != value)
                {
                    this._isReadOnly = value;
                    this.FirePropertyChanged("IsReadOnly");
                }
            }
        }
        
        private void ValidateIsReadOnly()
        {
            string result = null;
            this.SetValidationError("IsReadOnly", result);

        }
    }
}
