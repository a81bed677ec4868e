/*
 * Holds the editable state of a dialog that defines a context element for a rule: a name, a
 * description, tab position settings, a read-only flag and a child ElementViewModel.
 * CopyFromViewData loads each value from a ContextElementRuleApplicationDialogData through its
 * property setter. CopyToViewData writes the values back and converts the child element into its
 * ElementViewData. Every setter except the IsReadOnly setter reruns Validate before raising its
 * change notification. The child element is linked to this model as parent both in its setter and
 * in AddChild, and GetChildren reports it.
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
    ///   Dialog to create new context element for the rule with name and element from model
    /// </summary>
    [ViewModel(typeof(ContextElementRuleApplicationDialogData))]
    public class ContextElementRuleApplicationDialogModel : ValidatingViewModel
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
                // The inequality check makes a repeated assignment do nothing: setting Name from
                // "A" to "A" runs no validation and raises no event.
                if (this._name != value)
                {
                    var oldValue = this._name;
                    this._name = value;
                    // Validation runs before FirePropertyChanged, so anything reacting to the Name
                    // change sees the validation state of every property already refreshed.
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
                // A null element is stored with no parent link; a non-null one is made a child of
                // this dialog before validation and notification run.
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
        /// Runs the per-property validators in a fixed order, and each passes its own property name
        /// to SetValidationError. Every property's entry is therefore rewritten on each call,
        /// whichever property changed.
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
        /// Extends the child list built by the base class with the element field.
        /// </summary>
        protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
        {
            var result = base.GetChildren();
            result.Add(this._element);
            return result;
        }

        /// <summary>
        /// Framework hook that attaches a child by property name. An Element child is written
        /// straight to the field, skipping the setter, so no Validate run or Element change event
        /// happens on this path.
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
            // Every child, including one handed on to the base class, gets this dialog as its
            // parent.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Loads state from the typed view data; the cast throws InvalidCastException if a
        /// different ViewData type is passed.
        /// </summary>
        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (ContextElementRuleApplicationDialogData)viewData;
            // Each assignment goes through a setter, so a load in which all four values differ
            // from the current ones runs Validate four times and raises four change events.
            this.Name = typedViewData.Name;
            this.Description = typedViewData.Description;
            this.TabPositionSettings = typedViewData.TabPositionSettings;
            // A null element in the view data clears Element. Otherwise
            // ViewModelFactory.GetOrCreate resolves the ElementViewModel for that data, with this
            // dialog passed in, and the setter then parents it.
            this.Element = typedViewData.Element == null? null : 
                ViewModelFactory.GetOrCreate<ElementViewModel>(this, typedViewData.Element);
        }

        /// <summary>
        /// Writes state back into the typed view data. The element is converted with
        /// GetViewData&lt;ElementViewData&gt;, and a null Element becomes a null element entry.
        /// </summary>
        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            var typedViewData = (ContextElementRuleApplicationDialogData)viewData;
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
        /// Yields this model's own EntityId when it has one, so a model whose EntityId is null
        /// observes an empty sequence.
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
                // Unlike the other setters, this one does not call Validate; a change only raises
                // the IsReadOnly notification.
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
