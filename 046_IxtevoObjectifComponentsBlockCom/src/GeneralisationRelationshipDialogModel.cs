/*
 * Holds the state of a generalisation relationship dialog (name, description, tab position
 * settings, a read-only flag and a nested ElementViewModel) and copies it to and from
 * GeneralisationRelationshipDialogData. Incoming data is applied through the property setters, so
 * every changed value re-runs Validate and then raises PropertyChanged. Outgoing data takes the
 * element back as ElementViewData. The element is reported as a child by GetChildren and parented
 * to this dialog both by its setter and by AddChild.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationRelationshipDialogData))]

    public  class GeneralisationRelationshipDialogModel : ValidatingViewModel
    {
        private string _name;
        private string _description;
        private ElementViewModel _element;
        private string _tabPositionSettings;
        private bool _isReadOnly;

        public string Name
        {
            get 
            { 
                return _name; 
            }
            set 
            {
                // Equal values are skipped without validation or notification. Otherwise Validate
                // updates the error entries before "Name" is announced.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string Description
        {
            get 
            { 
                return _description; 
            }
            set 
            {
                // Follows the same guard, validate, notify sequence as Name.
                if (_description != value)
                {
                    _description = value;
                    Validate();
                    FirePropertyChanged("Description");
                }
            }
        }

        public ElementViewModel Element
        {
            get 
            { 
                return _element; 
            }
            set 
            {
                // A non-null element is parented to this dialog before validation. Assigning null
                // clears the field but does not detach the element that was there before.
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

        /// <summary>
        /// Each call runs all five checks, so any property change refreshes every error entry at
        /// once.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateDescription();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            // Setting a null error clears any error held for "Name"; the sibling Validate methods
            // do the same under their own keys.
            string error = null;
            SetValidationError("Name", error);
        }

        private void ValidateDescription()
        {
            string error = null;
            SetValidationError("Description", error);
        }

        private void ValidateElement()
        {
            string error = null;
            SetValidationError("Element", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            // Extends the base list with the element field unchanged, which is null when no
            // element has been assigned.
            var children = base.GetChildren();
            children.Add(_element);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // For "Element" the field is set directly, so unlike the Element setter no validation
            // or PropertyChanged happens here. Other names go to the base implementation.
            if (propertyName == "Element")
            {
                _element = (ElementViewModel)childViewModel;
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // Parenting applies to children from either branch.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // A wrongly typed argument makes this cast throw InvalidCastException.
            var data = (GeneralisationRelationshipDialogData)viewData;
            Name = data.Name;
            Description = data.Description;
            TabPositionSettings = data.TabPositionSettings;
            // This dialog is passed to GetOrCreate as the parent. With no element in the data,
            // Element is set to null.
            Element = data.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, data.Element) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (GeneralisationRelationshipDialogData)viewData;
            data.Name = Name;
            data.Description = Description;
            // A null Element is written as null; otherwise the element becomes ElementViewData.
            data.Element = Element != null ? Element.GetViewData<CoreComponent.CoreViewDatas.ElementViewData>(): null;
            data.TabPositionSettings = TabPositionSettings;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Produces this dialog's EntityId when it is set, and an empty sequence otherwise.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        public GeneralisationRelationshipDialogModel() 
    {
    }
        public string TabPositionSettings
        { 
            get 
            { 
                return _tabPositionSettings; 
            }
            set 
            {
                if (_tabPositionSettings != value)
                {
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }
        private void ValidateTabPositionSettings()
	    {
            string error = null;
		    SetValidationError("TabPositionSettings", error);
	    }
        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            set
            {
                // Only a changed flag is stored and announced; this setter never calls Validate.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }
    }
}
