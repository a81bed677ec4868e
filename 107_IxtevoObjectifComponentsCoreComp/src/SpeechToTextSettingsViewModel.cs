/*
 * Holds the speech-to-text settings edited in a dialog (service region, subscription key, service
 * provider, default language and an activation flag) and exposes them through
 * ISpeechToTextSettings. CopyFromViewData fills the five properties from
 * SpeechToTextSettingsViewData, and CopyToViewData writes the same five back one for one. Every
 * setter revalidates the whole model and then raises PropertyChanged with the property's name.
 * Every check passes null to SetValidationError, so no property here ever carries a validation
 * error.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Viewmodel generated for dialog  : SpeechToTextSettings
    /// </summary>
    [ViewModel(typeof(SpeechToTextSettingsViewData))]
    public class SpeechToTextSettingsViewModel : ValidatingViewModel, ISpeechToTextSettings
    {
        private string _serviceRegion;

        /// <summary>
        /// Gets or sets the ServiceRegion value.
        /// </summary>
        public string ServiceRegion
        {
            get
            {
                return _serviceRegion;
            }

            set
            {
                // The string != operator compares ordinally, so a change of letter case counts as
                // a change, while assigning the same text again does nothing.
                if (_serviceRegion != value)
                {
                    _serviceRegion = value;
                    Validate();
                    this.FirePropertyChanged("ServiceRegion");
                }
            }
        }

        private string _subscriptionKey;

        /// <summary>
        /// Gets or sets the SubscriptionKey value.
        /// </summary>
        public string SubscriptionKey
        {
            get
            {
                return _subscriptionKey;
            }

            set
            {
                if (_subscriptionKey != value)
                {
                    _subscriptionKey = value;
                    Validate();
                    this.FirePropertyChanged("SubscriptionKey");
                }
            }
        }

        private string _serviceProvider;

        /// <summary>
        /// Gets or sets the ServiceProvider value.
        /// </summary>
        public string ServiceProvider
        {
            get
            {
                return _serviceProvider;
            }

            set
            {
                if (_serviceProvider != value)
                {
                    _serviceProvider = value;
                    Validate();
                    this.FirePropertyChanged("ServiceProvider");
                }
            }
        }

        private string _defaultLanguage;

        /// <summary>
        /// Gets or sets the DefaultLanguage value.
        /// </summary>
        public string DefaultLanguage
        {
            get
            {
                return _defaultLanguage;
            }

            set
            {
                if (_defaultLanguage != value)
                {
                    _defaultLanguage = value;
                    Validate();
                    this.FirePropertyChanged("DefaultLanguage");
                }
            }
        }

        private bool _isFeatureActivated;

        /// <summary>
        /// Gets or sets the IsFeatureActivated value.
        /// </summary>
        public bool IsFeatureActivated
        {
            get
            {
                return _isFeatureActivated;
            }

            set
            {
                // Assigning the value the flag already holds raises no notification.
                if (_isFeatureActivated != value)
                {
                    _isFeatureActivated = value;
                    Validate();
                    this.FirePropertyChanged("IsFeatureActivated");
                }
            }
        }

        /// <summary>
        /// ctor
        /// </summary>
        public SpeechToTextSettingsViewModel()
        {
        }

        /// <summary>
        /// Checks run in the order the properties are declared, and each call clears the error
        /// stored under its property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateServiceRegion();
            ValidateSubscriptionKey();
            ValidateServiceProvider();
            ValidateDefaultLanguage();
            ValidateIsFeatureActivated();
        }

        private void ValidateServiceRegion()
        {
            string validateServiceRegionError = null;
            SetValidationError("ServiceRegion", validateServiceRegionError);
        }

        private void ValidateSubscriptionKey()
        {
            string validateSubscriptionKeyError = null;
            SetValidationError("SubscriptionKey", validateSubscriptionKeyError);
        }

        private void ValidateServiceProvider()
        {
            string validateServiceProviderError = null;
            SetValidationError("ServiceProvider", validateServiceProviderError);
        }

        private void ValidateDefaultLanguage()
        {
            string validateDefaultLanguageError = null;
            SetValidationError("DefaultLanguage", validateDefaultLanguageError);
        }

        private void ValidateIsFeatureActivated()
        {
            string validateIsFeatureActivatedError = null;
            SetValidationError("IsFeatureActivated", validateIsFeatureActivatedError);
        }

        /// <summary>
        /// Values go through the setters, so each copied value that differs from the current one
        /// revalidates and raises its own PropertyChanged; a single load can raise up to five
        /// notifications.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException for view data of any other type.
            SpeechToTextSettingsViewData data = (SpeechToTextSettingsViewData)viewData;
            this.ServiceRegion = data.ServiceRegion;
            this.SubscriptionKey = data.SubscriptionKey;
            this.ServiceProvider = data.ServiceProvider;
            this.DefaultLanguage = data.DefaultLanguage;
            this.IsFeatureActivated = data.IsFeatureActivated;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            // The same cast rule applies when writing back.
            SpeechToTextSettingsViewData data = (SpeechToTextSettingsViewData)viewData;
            // Values are written straight into the data object without conversion, so a load
            // followed by a save reproduces the loaded values unless the user changed them.
            data.ServiceRegion = this.ServiceRegion;
            data.SubscriptionKey = this.SubscriptionKey;
            data.ServiceProvider = this.ServiceProvider;
            data.DefaultLanguage = this.DefaultLanguage;
            data.IsFeatureActivated = this.IsFeatureActivated;
        }

        /// <summary>
        /// Constructs the observed entity ids.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields only this model's EntityId, or nothing when it is null.
            if (this.EntityId != null)
                yield return this.EntityId;
        }
    }
}
