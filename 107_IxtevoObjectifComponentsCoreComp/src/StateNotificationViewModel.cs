/*
 * Represents one state notification entry: an icon as raw bytes, a name and an observed flag. Icon
 * and Name have internal setters that store a changed value and notify without validating. The
 * public IsStateObserved setter also hands the old value to the debug hook and re-runs Validate,
 * which passes null messages for Icon, Name and IsStateObserved in turn. CopyFromViewData loads
 * all three values.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(StateNotificationViewData))]
    public class StateNotificationViewModel : ValidatingViewModel
    {
        private byte[] _icon;
        public byte[] Icon
        {
            get => _icon;
            internal set
            {
                // Byte arrays compare by reference, so a new array with the same bytes still
                // counts as a change and raises a notification.
                if (_icon != value)
                {
                    _icon = value;
                    FirePropertyChanged("Icon");
                }
            }
        }
        private string _name;
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public StateNotificationViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateIcon();
            ValidateName();
            ValidateIsStateObserved();
        }

        private void ValidateIcon()
        {
            string iconValidationMessage = null;
            SetValidationError("Icon", iconValidationMessage);
            
        }

        private void ValidateName()
        {
            string nameValidationMessage = null;
            SetValidationError("Name", nameValidationMessage);
            
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var stateNotificationViewData = (StateNotificationViewData)viewData;
            Icon = stateNotificationViewData.Icon;
            Name = stateNotificationViewData.Name;
            // IsStateObserved is assigned last, so any Validate triggered by its setter runs after
            // Icon and Name are already loaded.
            IsStateObserved = stateNotificationViewData.IsStateObserved;
        }

        /// <summary>
        /// Only the user's observe flag is written back; icon and name are display data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var stateNotificationViewData = (StateNotificationViewData)viewData;
            stateNotificationViewData.IsStateObserved = IsStateObserved;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        private bool _isStateObserved;
        public bool IsStateObserved
        {
            get => _isStateObserved;
            set
            {
                if (_isStateObserved != value)
                {
                    // The old flag is passed before the field changes, so the debug hook sees the
                    // previous state.
                    DeepDebugNotifyPropertyChanging(_isStateObserved);
                    _isStateObserved = value;
                    Validate();
                    FirePropertyChanged("IsStateObserved");
                }
            }
        }
        private void ValidateIsStateObserved()
        {
            string isStateObservedValidationMessage = null;
            SetValidationError("IsStateObserved", isStateObservedValidationMessage);
        }
    }
}
