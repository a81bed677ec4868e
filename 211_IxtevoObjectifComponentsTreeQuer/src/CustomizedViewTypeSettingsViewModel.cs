/*
 * Holds the settings of one customized view type: an identifier and two serialized grid settings
 * strings, one for the standard grid and one for the mobile grid. It moves these three values
 * between the view model and its view data. CopyFromViewData assigns each value through its
 * property setter, so every changed value runs Validate before its change notification is raised.
 * CopyToViewData writes the three values back as they are. Validate runs one check per stored
 * value, and each check passes a null message for its own key.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels
{
    /// <summary>
    /// The attribute pairs this view model with CustomizedViewTypeSettingsViewData, the type that
    /// CopyFromViewData and CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel( typeof( CustomizedViewTypeSettingsViewData ) )]
    public class CustomizedViewTypeSettingsViewModel : ValidatingViewModel
    {
        private string _customizedViewTypeUuid;
        private string _gridSettings;
        private string _gridSettingsMobile;

        /// <summary>
        /// Uuid of the customized ViewType among others which are based on the same base ViewType and have the same HashCode value.
        /// </summary>
        public string CustomizedViewTypeUuid
        {
            get { return _customizedViewTypeUuid; }
            set
            {
                // Equal values are skipped, so reassigning the same string neither re-runs
                // Validate nor raises a notification; string != compares ordinally, so a change
                // only in letter case still counts as a change.
                if( _customizedViewTypeUuid != value )
                {
                    _customizedViewTypeUuid = value;
                    // Validation runs before the notification, so listeners reacting to the change
                    // already see the refreshed error state.
                    Validate();
                    FirePropertyChanged( "CustomizedViewTypeUuid" );
                }
            }
        }

        /// <summary>
        /// Serialized settings of the VC grid view, which represent the differences based the base ViewType.
        /// </summary>
        public string GridSettings
        {
            get { return _gridSettings; }
            set
            {
                if( _gridSettings != value )
                {
                    _gridSettings = value;
                    Validate();
                    FirePropertyChanged( "GridSettings" );
                }
            }
        }

        /// <summary>
        /// Each check writes only its own key, so the order of the three calls carries no
        /// dependency.
        /// </summary>
        protected override void Validate()
        {         
            ValidateCustomizedViewTypeUuid();
            ValidateGridSettings();
            ValidateGridSettingsMobile();
        }

        private void ValidateCustomizedViewTypeUuid()
        {
            string errorMessage = null;
            SetValidationError("CustomizedViewTypeUuid", errorMessage);
        }

        private void ValidateColumnWidths()
        {
            string errorMessage = null;
            SetValidationError("ColumnWidths", errorMessage);
        }

        protected override void CopyFromViewData( ViewData viewData )
        {
            // The cast throws InvalidCastException if view data of another type is passed in.
            var typedViewData = (CustomizedViewTypeSettingsViewData)viewData;
            // Assigning through the setters rather than the fields means each loaded value that
            // differs from the current one triggers validation and a change notification.
            CustomizedViewTypeUuid = typedViewData.CustomizedViewTypeUuid;
            GridSettings = typedViewData.GridSettings;
            GridSettingsMobile = typedViewData.GridSettingsMobile;
        }

        protected override void CopyToViewData( ViewData viewData )
        {
            var typedViewData = (CustomizedViewTypeSettingsViewData)viewData;
            typedViewData.CustomizedViewTypeUuid = CustomizedViewTypeUuid;
            typedViewData.GridSettings = GridSettings;
            typedViewData.GridSettingsMobile = GridSettingsMobile;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Being an iterator, this reads EntityId when the sequence is enumerated, not when the
            // method is called; a null EntityId yields an empty sequence.
            if( EntityId != null )
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Serialized settings of the mobile VC grid view, which represent the differences based the base ViewType.
        /// </summary>
        public string GridSettingsMobile
        {
            get { return _gridSettingsMobile; }
            set
            {
                if( _gridSettingsMobile != value )
                {
                    _gridSettingsMobile = value;
                    Validate();
                    FirePropertyChanged( "GridSettingsMobile" );
                }
            }
        }

        private void ValidateGridSettings()
        {
            string errorMessage = null;
            SetValidationError("GridSettings", errorMessage);
        }

        private void ValidateGridSettingsMobile()
        {
            string errorMessage = null;
            SetValidationError("GridSettingsMobile", errorMessage);
        }
    }
}
