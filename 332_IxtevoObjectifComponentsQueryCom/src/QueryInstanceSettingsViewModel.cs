/*
 * Holds a query instance's UUID and its desktop and mobile grid settings strings, and moves them
 * to and from QueryInstanceSettingsViewData. Each setter stores a changed value, reruns Validate
 * over all three properties and then raises a change notification. Loading from view data goes
 * through these setters, while saving reads the properties back.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels
{
    /// <summary>
    /// The attribute pairs this view model with QueryInstanceSettingsViewData, the type both copy
    /// methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(QueryInstanceSettingsViewData))]
    public class QueryInstanceSettingsViewModel : ValidatingViewModel
    {
        private string _queryInstanceUuid;
        private string _gridSettings;
        private string _gridSettingsMobile;
      
        public QueryInstanceSettingsViewModel()
        {
        }

        public string QueryInstanceUuid
        {
            get { return this._queryInstanceUuid; }
            set
            {
                // String != compares by value, so assigning an equal string (or null over null)
                // runs neither validation nor notification.
                if (this._queryInstanceUuid != value)
                {
                    string oldValue = this._queryInstanceUuid;
                    this._queryInstanceUuid = value;
                    // Validation runs before the notification and rechecks all three properties,
                    // not only the one that changed.
                    this.Validate();
                    FirePropertyChanged(nameof (QueryInstanceUuid));
                }
            }
        }

        public string GridSettings
        {
            get { return this._gridSettings; }
            set
            {
                if (this._gridSettings != value)
                {
                    string oldValue = this._gridSettings;
                    this._gridSettings = value;
                    this.Validate();
                    FirePropertyChanged(nameof (GridSettings));
                }
            }
        }

        /// <summary>
        /// Called from every setter; the three per-property checks run in a fixed order, each
        /// writing the entry for its own property.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateQueryInstanceUuid();
            this.ValidateGridSettings();
            this.ValidateGridSettingsMobile();
        }

        private void ValidateQueryInstanceUuid()
        {
            string str = null;
            SetValidationError(nameof (QueryInstanceUuid), str);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other ViewData type. Because values go
        /// through the setters, loading three new values gives three full Validate passes and three
        /// change events.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            QueryInstanceSettingsViewData settingsViewData = (QueryInstanceSettingsViewData)viewData;
            this.QueryInstanceUuid = settingsViewData.QueryInstanceUuid;
            this.GridSettings = settingsViewData.GridSettings;
            this.GridSettingsMobile = settingsViewData.GridSettingsMobile;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            QueryInstanceSettingsViewData settingsViewData = (QueryInstanceSettingsViewData)viewData;
            settingsViewData.QueryInstanceUuid = this.QueryInstanceUuid;
            settingsViewData.GridSettings = this.GridSettings;
            settingsViewData.GridSettingsMobile = this.GridSettingsMobile;
        }

        /// <summary>
        /// Yields EntityId only when it is set, so a model without one observes no entities.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {

            if (EntityId != null)
                yield return this.EntityId;
        }

        public string GridSettingsMobile
        {
            get { return this._gridSettingsMobile; }
            set
            {
                if (this._gridSettingsMobile != value)
                {
                    string oldValue = this._gridSettingsMobile;
                    this._gridSettingsMobile = value;
                    this.Validate();
                    FirePropertyChanged(nameof (GridSettingsMobile));
                }
            }
        }

        private void ValidateGridSettings()
        {
            string str = null;
            SetValidationError(nameof (GridSettings), str);
        }

        private void ValidateGridSettingsMobile()
        {
            string str = null;
            SetValidationError(nameof (GridSettingsMobile), str);
        }
    }
}
