/*
 * Holds a dialog's editable state for one binary file entry: a name, a parent path, tab position
 * settings, a read-only flag and one nested ElementViewModel. CopyFromViewData fills it from a
 * BinaryFileDialogData by assigning each value through its property setter. So every changed value
 * reruns Validate and then raises FirePropertyChanged. CopyToViewData writes Name, Element and
 * TabPositionSettings back into the same view data type. The nested element gets this model as its
 * parent both when it is assigned through Element and when it is attached by AddChild, and
 * GetChildren lists it.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// The attribute pairs this model with BinaryFileDialogData. CopyFromViewData and
    /// CopyToViewData cast their argument to that type, so any other ViewData subclass throws
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(BinaryFileDialogData))]
    public class BinaryFileDialogModel : ValidatingViewModel
    {
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                // Strings compare by value, so assigning an equal string does nothing: no
                // validation and no notification.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    // Validation runs before the change is announced, so the error state for the
                    // new value is already recorded when FirePropertyChanged is called.
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        public string ParentPath
        {
            get
            {
                return _parentPath;
            }

            set
            {
                if (_parentPath != value)
                {
                    string oldValue = _parentPath;
                    _parentPath = value;
                    Validate();
                    FirePropertyChanged("ParentPath");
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
                // Only a different instance counts as a change. Reassigning the same element
                // object skips re-parenting, validation and notification.
                if (!ReferenceEquals(_element, value))
                {
                    _element = value;

                    // A null element is accepted and stored; only a non-null one is given this
                    // model as its parent.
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
        /// Reruns every per-property check in a fixed order. Each one passes null to
        /// SetValidationError under its own property name, so a run leaves none of these five keys
        /// with an error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateParentPath();
            ValidateElement();
            ValidateTabPositionSettings();
            ValidateIsReadOnly();
        }

        private void ValidateName()
        {
            string validationError = null;

            SetValidationError("Name", validationError);
        }

        private void ValidateParentPath()
        {
            string validationError = null;

            SetValidationError("ParentPath", validationError);
        }

        private void ValidateElement()
        {
            string validationError = null;

            SetValidationError("Element", validationError);
        }

        /// <summary>
        /// Appends the nested element to the list returned by the base class.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.Add(_element);
            return children;
        }

        /// <summary>
        /// Attaches a child by the property it belongs to. "Element" is stored straight into the
        /// field, bypassing the Element setter, so this path neither validates nor raises
        /// FirePropertyChanged. Any other name goes to the base class. In both cases the child then
        /// gets this model as parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Element":
                    _element = (ElementViewModel)childViewModel;
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Each assignment goes through its setter, so a load that changes all four values runs
        /// Validate four times, once per changed property.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            BinaryFileDialogData sourceViewData = (BinaryFileDialogData)viewData;

            Name = sourceViewData.Name;
            ParentPath = sourceViewData.ParentPath;
            TabPositionSettings = sourceViewData.TabPositionSettings;
            // A null Element in the view data leaves Element null. Otherwise
            // ViewModelFactory.GetOrCreate is asked for an ElementViewModel under this parent.
            Element = sourceViewData.Element != null ? ViewModelFactory.GetOrCreate<ElementViewModel>(this, sourceViewData.Element) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            BinaryFileDialogData targetViewData = (BinaryFileDialogData)viewData;
            targetViewData.Name = Name;
            // The nested element is converted back with GetViewData<ElementViewData>(); a null
            // Element writes null.
            targetViewData.Element = Element != null ? Element.GetViewData<ElementViewData>() : null;
            targetViewData.TabPositionSettings = TabPositionSettings;
        }

        /// <summary>
        /// Yields this model's EntityId when it is set and nothing otherwise, so a model without an
        /// id returns an empty sequence.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region TabPositionSettings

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
                    string oldValue = _tabPositionSettings;
                    _tabPositionSettings = value;
                    Validate();
                    FirePropertyChanged("TabPositionSettings");
                }
            }
        }

        private void ValidateTabPositionSettings()
        {
            string validationError = null;

            SetValidationError("TabPositionSettings", validationError);
        }

        #endregion

        #region IsReadOnly

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }

            set
            {
                // Unlike the other setters in this class, this one does not call Validate; it only
                // compares, stores and notifies.
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;

            SetValidationError("IsReadOnly", validationError);
        }

        #endregion

        #region Fields

        private string _name;
        private string _parentPath;
        private ElementViewModel _element;
        private string _tabPositionSettings;
        private bool _isReadOnly;

        #endregion
    }
}
