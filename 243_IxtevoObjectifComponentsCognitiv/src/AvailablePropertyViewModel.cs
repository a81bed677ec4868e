using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using System.Linq;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    /// <summary>
    /// A property the user can pick, shown under a localized name that is rebuilt from its
    /// localization key on every copy from view data.
    /// </summary>
    [ViewModel(typeof(AvailablePropertyViewData))]
    public class AvailablePropertyViewModel : ViewModel
    {
        #region constructors
        public AvailablePropertyViewModel() { }
        #endregion // constructors

        #region properties exposed in DataDefs
        private string _name = default;
        private bool _isLargeText = default;
        private string _localizedName = default;
        private string _localizationKey = default;
        #endregion // properties

        #region properties not exposed in DataDefs
        /// <summary>
        /// The setters are internal and fire no validation, since this type is not a validating
        /// view model.
        /// </summary>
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
        public bool IsLargeText
        {
            get => _isLargeText;
            internal set
            {
                if (_isLargeText != value)
                {
                    _isLargeText = value;
                    FirePropertyChanged("IsLargeText");
                }
            }
        }
        public string LocalizedName
        {
            get => _localizedName;
            internal set
            {
                if (_localizedName != value)
                {
                    _localizedName = value;
                    FirePropertyChanged("LocalizedName");
                }
            }
        }
        public string LocalizationKey
        {
            get => _localizationKey;
            internal set
            {
                if (_localizationKey != value)
                {
                    _localizationKey = value;
                    FirePropertyChanged("LocalizationKey");
                }
            }
        }
        #endregion // properties

        #region get/set methods
        #endregion // get/set methods

        #region viewdata interface

        /// <summary>
        /// Copy all properties exposed in DataDefs from a given ViewData
        /// (also see CopyToViewData)
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var myViewData = (AvailablePropertyViewData)viewData;
            this.Name = myViewData.Name;
            this.IsLargeText = myViewData.IsLargeText;
            // The incoming LocalizedName is overwritten below, so it only matters if the rebuild
            // fails.
            this.LocalizedName = myViewData.LocalizedName;
            this.LocalizationKey = myViewData.LocalizationKey;
            
            // To avoid Manager Exception on frontend we need to create a valid manager string. If we don't find the 
            // corresponding string, we take the last part of the manager string builded by the backend ("objif.member.age" --> "age")
            List<string> finalStringList = new List<string>(); 
            // A key can join several parts with '@'. Each part is localized on its own, and the
            // results are joined with '.'.
            string[] stringParts = LocalizationKey.Split('@');
            foreach (var stringPart in stringParts)
            {
                // Lookups must not halt or create entries for missing keys, so an unknown part
                // simply yields an empty result.
                var localizedString = LocalizationManager.Instance.LocalizeString(
                    key: stringPart,
                    spaceReplacementEnabled: false,
                    haltOnRequiredMissingKeyEnabled: false,
                    createResourceEntryEnabled: false);
                
                // When a part has no translation, its last segment after '.' or '|' is used
                // instead, for example "objif.member.age" becomes "age".
                if (string.IsNullOrEmpty(localizedString))
                {
                    localizedString = stringPart.Split('.', '|').Last();
                }
                
                finalStringList.Add(localizedString);
            }
            
            // For example, the key "a.b@c|d" with neither part translated becomes "b.d".
            this.LocalizedName = string.Join(".", finalStringList);
        }

        /// <summary>
        /// Registers entity observation to support auto refresh.
        /// To disable auto refresh return an empty collection.
        /// Usually relations should be observed.
        /// if EntityId is unset, the root object of the transfer graph should be registered for observation.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId is not null)
            {
                yield return this.EntityId;
            }
        }
        #endregion // viewdata interface

    }
}
