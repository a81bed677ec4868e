/*
 * View model for one recent-history entry of pattern use: which element was last set, when, and
 * with which stereotype. CopyFromViewData pushes the view data through the property setters, and
 * each setter re-runs Validate and raises PropertyChanged. The constructor subscribes to the
 * model's own PropertyChanged, so changes to the element name or path rebuild DisplayName.
 * CopyToViewData sends back the time, element name, element id and stereotype id; DisplayName is
 * derived locally and is not copied in either direction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    /// <summary>
    /// ViewModel representing a recent history entry for patterns.
    /// </summary>
    [ViewModel(typeof(PatternRecentHistoryViewData))]
    public class PatternRecentHistoryViewModel : ValidatingViewModel
    {
        string _displayName;
        EntityId _recentlySettingElementId;
        string _recentlySettingElementName;
        string _recentlySettingElementPath;
        DateTime _settingTime;
        EntityId _stereoTypeId;
        string _stereoTypeName;


        public PatternRecentHistoryViewModel()
        {
            // This self-subscription drives the DisplayName derivation, and it has to be attached
            // before any setter runs, which the constructor ensures.
            PropertyChanged += OnPropertyChangedHandler;
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                // The early return skips notification when UpdateDisplayName recomputes the same
                // text, for example after a path change while the name is blank.
                if (_displayName == value) return;
                _displayName = value;
                FirePropertyChanged("DisplayName");
            }
        }

        public EntityId RecentlySettingElementId
        {
            get { return _recentlySettingElementId; }
            set
            {
                // Validate runs on every assignment, even an unchanged one. The event fires when a
                // null id becomes non-null, or when the old id differs from the new one ignoring
                // version. A version-only change therefore stays silent, and null to null fires
                // nothing.
                var oldValue = _recentlySettingElementId;
                _recentlySettingElementId = value;
                Validate();
                if ((oldValue == null && _recentlySettingElementId != null)
                    || (oldValue != null && (oldValue.EqualsIgnoreVersion(_recentlySettingElementId)) == false))
                    FirePropertyChanged("RecentlySettingElementId");
            }
        }

        public string RecentlySettingElementPath
        {
            get { return _recentlySettingElementPath; }
            set
            {
                // Changing the path raises PropertyChanged, which recomputes DisplayName through
                // OnPropertyChangedHandler.
                if (_recentlySettingElementPath != value)
                {
                    string oldValue = _recentlySettingElementPath;
                    _recentlySettingElementPath = value;
                    Validate();
                    FirePropertyChanged("RecentlySettingElementPath");
                }
            }
        }

        public string RecentlySettingElementName
        {
            get { return _recentlySettingElementName; }
            set
            {
                if (_recentlySettingElementName != value)
                {
                    string oldValue = _recentlySettingElementName;
                    _recentlySettingElementName = value;
                    Validate();
                    FirePropertyChanged("RecentlySettingElementName");
                }
            }
        }

        public DateTime SettingTime
        {
            get { return _settingTime; }
            set
            {
                // Compared by DateTime value, so reassigning the same instant neither validates
                // nor notifies.
                if (_settingTime != value)
                {
                    DateTime oldValue = _settingTime;
                    _settingTime = value;
                    Validate();
                    FirePropertyChanged("SettingTime");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null)
                    || (oldValue != null && (oldValue.EqualsIgnoreVersion(_stereoTypeId)) == false))
                    FirePropertyChanged("StereoTypeId");
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            // The setter is internal, so code outside this assembly cannot assign the stereotype
            // name directly.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged("StereoTypeName");
                }
            }
        }

        /// <summary>
        /// Yields up to three ids, skipping nulls: the entry itself, the element last set and its
        /// stereotype.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (RecentlySettingElementId != null)
                yield return RecentlySettingElementId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            PatternRecentHistoryViewData patternRecentHistoryViewData = (PatternRecentHistoryViewData)viewData;
            patternRecentHistoryViewData.SettingTime = SettingTime;
            patternRecentHistoryViewData.RecentlySettingElementName = RecentlySettingElementName;
            patternRecentHistoryViewData.RecentlySettingElementId = RecentlySettingElementId;
            patternRecentHistoryViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// The name is assigned before the path, so DisplayName can be rebuilt twice. With name
        /// "Door", old path null and new path "A/B", it first becomes "Door" and then "Door (A/B)".
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternRecentHistoryViewData patternRecentHistoryViewData = (PatternRecentHistoryViewData)viewData;
            SettingTime = patternRecentHistoryViewData.SettingTime;
            RecentlySettingElementName = patternRecentHistoryViewData.RecentlySettingElementName;
            StereoTypeName = patternRecentHistoryViewData.StereoTypeName;
            RecentlySettingElementId = patternRecentHistoryViewData.RecentlySettingElementId;
            StereoTypeId = patternRecentHistoryViewData.StereoTypeId;
            RecentlySettingElementPath = patternRecentHistoryViewData.RecentlySettingElementPath;
        }

        /// <summary>
        /// Runs all property checks in a fixed order. Setters call it after storing their value, so
        /// each check sees the new state.
        /// </summary>
        protected override void Validate()
        {
            ValidateSettingTime();
            ValidateRecentlySettingElementName();
            ValidateStereoTypeName();
            ValidateRecentlySettingElementId();
            ValidateStereoTypeId();
            ValidateRecentlySettingElementPath();
            ValidateDisplayName();
        }

        /// <summary>
        /// Each helper hands SetValidationError a null error under its own property name.
        /// </summary>
        void ValidateDisplayName()
        {
            string error = null;
            SetValidationError("DisplayName", error);
        }

        void ValidateRecentlySettingElementId()
        {
            string error = null;
            SetValidationError("RecentlySettingElementId", error);
        }

        void ValidateRecentlySettingElementName()
        {
            string error = null;
            SetValidationError("RecentlySettingElementName", error);
        }

        void ValidateRecentlySettingElementPath()
        {
            string error = null;
            SetValidationError("RecentlySettingElementPath", error);
        }

        void ValidateSettingTime()
        {
            string error = null;
            SetValidationError("SettingTime", error);
        }

        void ValidateStereoTypeId()
        {
            string error = null;
            SetValidationError("StereoTypeId", error);
        }

        void ValidateStereoTypeName()
        {
            string error = null;
            SetValidationError("StereoTypeName", error);
        }

        /// <summary>
        /// Reacts only to name and path changes. The DisplayName change that UpdateDisplayName
        /// itself raises falls through the switch, so there is no recursion.
        /// </summary>
        private void OnPropertyChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            var propertyName = e.PropertyName;
            switch (propertyName)
            {
                case "RecentlySettingElementName":
                case "RecentlySettingElementPath":
                    UpdateDisplayName();
                    break;
            }
        }

        /// <summary>
        /// A blank or whitespace name gives an empty display name whatever the path. Name "Door"
        /// with a blank path gives "Door", and with path "A/B" it gives "Door (A/B)".
        /// </summary>
        private void UpdateDisplayName()
        {
            if (string.IsNullOrWhiteSpace(RecentlySettingElementName))
            {
                DisplayName = string.Empty;
                return;
            }
            if (string.IsNullOrWhiteSpace(RecentlySettingElementPath))
            {
                DisplayName = RecentlySettingElementName;
                return;
            }
            DisplayName = $"{RecentlySettingElementName} ({RecentlySettingElementPath})";
        }
    }
}
