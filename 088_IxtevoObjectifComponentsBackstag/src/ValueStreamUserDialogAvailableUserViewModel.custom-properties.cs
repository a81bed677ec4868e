    /*
     * Declares the full name, the ids and the availabilities child of the available user view
     * model, and wires that child into the view model tree. Setters store the value, run the
     * whole-model Validate and then raise a change notification. The UserId setter stores and
     * validates on every assignment but notifies only when the id really differs. GetChildren and
     * AddChild keep the child list and the parent link in step with the availabilities field.
     */
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Auto generated view model. DO NOT CHANGE!
    /// </summary>
    public partial class ValueStreamUserDialogAvailableUserViewModel
    {
        private string _fullName;
        private EntityId _databaseUserId;
        private EntityId _userId;
        private UserAvailabilitiesViewModel _userAvailabilities;

        public string FullName
        {
            get
            {
                return _fullName;
            }
            set
            {
                 if(_fullName != value)
                {
                    string oldValue = _fullName;
                    _fullName = value;
                    Validate();
                    FirePropertyChanged("FullName");
                }
            }
        }

            private void ValidateFullName()
            {
                string error = null;
                SetValidationError("FullName", error);
            }
        public EntityId UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                EntityId oldValue = _userId;
                _userId = value;
                Validate();
                // Notifies when the id goes from null to a value, or when the old id is not
                // EqualsIgnoreVersion-equal to the new one. Assigning null over null raises
                // nothing, though the value is still stored and validated.
                if (oldValue == null && value != null || oldValue != null && !oldValue.EqualsIgnoreVersion(value))
                {
                    FirePropertyChanged("UserId");
                }
            }
        }

            private void ValidateUserId()
            {
                string error = null;
                SetValidationError("UserId", error);
            }
        public UserAvailabilitiesViewModel UserAvailabilities
        {
            get
            {
                return _userAvailabilities;
            }
            set
            {
                 if(_userAvailabilities != value)
                {
                    UserAvailabilitiesViewModel oldValue = _userAvailabilities;
                    _userAvailabilities = value;
                    if(_userAvailabilities != null)
                    {
                        // Makes this model the parent of the new child before validation and
                        // notification run.
                        _userAvailabilities.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("UserAvailabilities");
                }
            }
        }

            private void ValidateUserAvailabilities()
            {
                string error = null;
                SetValidationError("UserAvailabilities", error);
            }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Appends the availabilities child to the children collected by the base class.
            children.Add(_userAvailabilities);
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "UserAvailabilities":
                {
                    // Sets the field directly rather than through the property, so neither
                    // Validate nor a change notification runs here.
                    _userAvailabilities = (UserAvailabilitiesViewModel)childViewModel;
                    break;
                }
                default:
                {
                    base.AddChild(childViewModel, propertyName);
                    break;
                }
            }
            // The parent link is set for every property name, including those handled by the base
            // class.
            childViewModel.SetParentViewModel(this);
        }
    }
}
