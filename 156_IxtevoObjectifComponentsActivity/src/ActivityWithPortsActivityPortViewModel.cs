/*
 * Holds the state of one activity port: its direction, the element it is tied to, the current
 * state of that element and of the port (id, name, icon), a stereotype, and a collection of
 * accepted port states. Every setter stores the value and raises a property-change notification
 * only when the value differs. IsInput and ElementId also call Validate before notifying. EntityId
 * properties are compared ignoring version, so a change in version alone is stored without a
 * notification. Accepted-state items are added and removed through the two collection methods,
 * while callers get a read-only collection property.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityWithPortsActivityPortViewModel
    {
        public bool IsInput
        {
            get { return _isInput; }
            set
            {
                // An equal value returns at once with no validation and no notification, so
                // setting the same value again does nothing.
                if(_isInput != value)
                {
                    _ = _isInput;
                    _isInput = value;
                    Validate();
                    FirePropertyChanged(nameof(IsInput));
                }
            }
        }

        public string ElementName
        {
            get { return _elementName; }
            internal set
            {
                if(_elementName != value)
                {
                    _elementName = value;
                    FirePropertyChanged(nameof(ElementName));
                }
            }
        }

        public byte[] CurrentElementStateIcon
        {
            get { return _currentElementStateIcon; }
            internal set
            {
                // Byte arrays compare by reference here, so a new array with identical bytes still
                // counts as a change and raises the notification.
                if(_currentElementStateIcon != value)
                {
                    _currentElementStateIcon = value;
                    FirePropertyChanged(nameof(CurrentElementStateIcon));
                }
            }
        }

        public string CurrentElementStateName
        {
            get { return _currentElementStateName; }
            internal set
            {
                if(_currentElementStateName != value)
                {
                    _currentElementStateName = value;
                    FirePropertyChanged(nameof(CurrentElementStateName));
                }
            }
        }

        public byte[] CurrentPortStateIcon
        {
            get { return _currentPortStateIcon; }
            internal set
            {
                if(_currentPortStateIcon != value)
                {
                    _currentPortStateIcon = value;
                    FirePropertyChanged(nameof(CurrentPortStateIcon));
                }
            }
        }

        public string CurrentPortStateName
        {
            get { return _currentPortStateName; }
            internal set
            {
                if(_currentPortStateName != value)
                {
                    _currentPortStateName = value;
                    FirePropertyChanged(nameof(CurrentPortStateName));
                }
            }
        }

        public EntityId ElementId
        {
            get { return _elementId; }
            set
            {
                // Unlike the bool and string setters, this one always stores the value and always
                // runs Validate, even when nothing changed; only the notification depends on the
                // check.
                EntityId oldValue = _elementId;
                _elementId = value;
                Validate();
                // Notifies when null becomes non-null, or when the old id differs from the new one
                // ignoring version; null to null stays silent. Example: a new id that differs only
                // in its version is stored, but no ElementId change is raised.
                if((oldValue == null && _elementId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_elementId)))
                {
                    FirePropertyChanged(nameof(ElementId));
                }
            }
        }

        public EntityId CurrentElementStateId
        {
            get { return _currentElementStateId; }
            internal set
            {
                // Uses the same version-insensitive check as ElementId, but no Validate call, so
                // changing this state id never revalidates the port.
                EntityId oldValue = _currentElementStateId;
                _currentElementStateId = value;
                if((oldValue == null && _currentElementStateId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentElementStateId)))
                {
                    FirePropertyChanged(nameof(CurrentElementStateId));
                }
            }
        }

        public EntityId CurrentPortStateId
        {
            get { return _currentPortStateId; }
            internal set
            {
                EntityId oldValue = _currentPortStateId;
                _currentPortStateId = value;
                if((oldValue == null && _currentPortStateId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_currentPortStateId)))
                {
                    FirePropertyChanged(nameof(CurrentPortStateId));
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if(_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                if((oldValue == null && _stereoTypeId != null) ||
                   (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        public EntityId CurrentStateContextEntityId
        {
            // Has no field and no notification of its own; it always returns ElementId.
            get { return ElementId; }
        }

        #region AcceptedActivityPortStates

        /// <summary>
        /// Mutable backing list for the accepted states. Callers only get the
        /// ReadOnlyObservableCollection property, so items are added and removed through the two
        /// methods below.
        /// </summary>
        private readonly ViewModelCollection<ActivityWithPortsAcceptedActivityPortStateViewModel> _acceptedActivityPortStates = new ViewModelCollection<ActivityWithPortsAcceptedActivityPortStateViewModel>();
        public ReadOnlyObservableCollection<ActivityWithPortsAcceptedActivityPortStateViewModel> AcceptedActivityPortStates { get; private set; }

        /// <summary>
        /// Creates a new AcceptedActivityPortStates item with localInitialization.
        /// </summary>
        public ActivityWithPortsAcceptedActivityPortStateViewModel CreateItemInAcceptedActivityPortStates(bool localInitialization)
        {
            ActivityWithPortsAcceptedActivityPortStateViewModel item;

            // When true, the item is constructed here and InitNew receives this port's EntityId
            // and the port itself. When false, ViewModelService creates and initializes it from
            // this port.
            if (localInitialization == true)
            {
                item = new ActivityWithPortsAcceptedActivityPortStateViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = ViewModelService.InitViewModel<ActivityWithPortsAcceptedActivityPortStateViewModel>(this);
            }

            // Both paths end here, so every created item is added to the backing list, with this
            // port passed along, before it is returned.
            _acceptedActivityPortStates.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes an AcceptedActivityPortStates item.
        /// </summary>
        public void RemoveItemFromAcceptedActivityPortStates(ActivityWithPortsAcceptedActivityPortStateViewModel item)
        {
            // Counterpart of the create method; it passes the item straight to the backing list's
            // Remove.
            _acceptedActivityPortStates.Remove(item);
        }
        #endregion
    }
}
