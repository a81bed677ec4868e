/*
 * Holds one editable pairing of an Active Directory property name with a user property name, plus
 * an optional localization key for showing that user property in the user's language. Values are
 * loaded from an ActiveDirectoryImportPropertyMappingViewData by CopyFromViewData and written back
 * to one by CopyToViewData. Every property setter revalidates the whole object before it announces
 * its own change. LocalizedUserPropertyName is not stored; it is computed each time it is read.
 */
using System.Collections;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [Ixtevo.RiaFramework.RiaViewModel.ViewModel(typeof(Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ActiveDirectoryImportPropertyMappingViewData))]
    public partial class ActiveDirectoryImportPropertyMappingViewModel : Ixtevo.RiaFramework.RiaViewModel.ValidatingViewModel
    {
        private string _activeDirectoryPropertyName;
        private string _userPropertyName;
        public string ActiveDirectoryPropertyName
        {
            get 
            {
                return _activeDirectoryPropertyName;
            }
            set
            {
                // Assigning the current value again does nothing: it runs no validation pass and
                // raises no PropertyChanged event.
                if (_activeDirectoryPropertyName != value)
                {
                    _activeDirectoryPropertyName = value;
                    // Validate runs all three per-property checks, so a change to one property
                    // refreshes the validation state of all of them before listeners hear of the
                    // change.
                    Validate();
                    FirePropertyChanged("ActiveDirectoryPropertyName");
                }
            }
        }

        public string UserPropertyName
        {
            get 
            {
                return _userPropertyName;
            }
            set
            {
                if (_userPropertyName != value)
                {
                    _userPropertyName = value;
                    Validate();
                    FirePropertyChanged("UserPropertyName");
                }
            }
        }

        /// <summary>
        /// Gets the localized user property name.
        /// </summary>
        public string LocalizedUserPropertyName
        {
            get
            {
                // A null, empty or whitespace-only key falls back to the raw UserPropertyName, so
                // key "" with name "mail" yields "mail". Any other key goes to
                // LocalizationService.Localize, and the name is ignored. Neither setter raises a
                // change for this computed property.
                return
                    string.IsNullOrWhiteSpace(UserPropertyNameLocalizationKey)
                        ? UserPropertyName
                        : LocalizationService.Localize(UserPropertyNameLocalizationKey);
            }
        }

        public ActiveDirectoryImportPropertyMappingViewModel()
        {
        }

        protected override void Validate()
        {
            ValidateActiveDirectoryPropertyName();
            ValidateUserPropertyName();
            ValidateUserPropertyNameLocalizationKey();
        }

        private void ValidateActiveDirectoryPropertyName()
        {
            // With the error left null, this call records no message for the property.
            string error = null;
            SetValidationError("ActiveDirectoryPropertyName", error);
        }

        private void ValidateUserPropertyName()
        {
            string error = null;
            SetValidationError("UserPropertyName", error);
        }

        protected override void CopyFromViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            // The cast throws InvalidCastException if view data of another type is passed, so this
            // model must be paired with ActiveDirectoryImportPropertyMappingViewData.
            ActiveDirectoryImportPropertyMappingViewData viewDataObject = (ActiveDirectoryImportPropertyMappingViewData)viewData;
            // Values are assigned through the properties rather than the fields, so each value
            // that differs from the current one triggers Validate and a PropertyChanged event.
            this.ActiveDirectoryPropertyName = viewDataObject.ActiveDirectoryPropertyName;
            this.UserPropertyName = viewDataObject.UserPropertyName;
            this.UserPropertyNameLocalizationKey = viewDataObject.UserPropertyNameLocalizationKey;
            
            // This is raised by hand after both UserPropertyName and its localization key are
            // loaded, so bindings to the computed name see the final pair. The setters themselves
            // never announce this derived property.
            this.FirePropertyChanged("LocalizedUserPropertyName");
        }

        protected override void CopyToViewData(Ixtevo.RiaFramework.RiaViewData.ViewData viewData)
        {
            ActiveDirectoryImportPropertyMappingViewData viewDataObject = (ActiveDirectoryImportPropertyMappingViewData)viewData;
            viewDataObject.ActiveDirectoryPropertyName = this.ActiveDirectoryPropertyName;
            viewDataObject.UserPropertyName = this.UserPropertyName;
            viewDataObject.UserPropertyNameLocalizationKey = this.UserPropertyNameLocalizationKey;

        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields an empty sequence when EntityId is null, otherwise exactly that one id.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        private string _userPropertyNameLocalizationKey;
        public string UserPropertyNameLocalizationKey
        {
            get
            {
                return _userPropertyNameLocalizationKey;
            }
            set
            {
                if (_userPropertyNameLocalizationKey != value)
                {
                    _userPropertyNameLocalizationKey = value;
                    Validate();
                    FirePropertyChanged("UserPropertyNameLocalizationKey");
                }
            }
        }
        private void ValidateUserPropertyNameLocalizationKey()
        {
            string error = null;
            SetValidationError("UserPropertyNameLocalizationKey", error);
        }
        }
}
