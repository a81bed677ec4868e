/*
 * Holds three string values for one stereotype entry and keeps them in step with a view data
 * object. Each setter ignores an equal value; otherwise it stores the value, runs the full
 * Validate pass and then raises change notification under the property name. Loading from view
 * data goes through the setters, but saving writes back only Name.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Interfaces;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(PatternElementConfigurationArtifactParentRootStereoTypeData))]
    public class PatternElementConfigurationArtifactParentRootStereoTypeModel : ValidatingViewModel
    {
        private string _hierarchicalStereoTypeId;

        public string HierarchicalStereoTypeId
        {
            get => _hierarchicalStereoTypeId;
            set
            {
                // Strings compare by value here, so assigning the same text again neither
                // revalidates nor notifies.
                if (_hierarchicalStereoTypeId == value)
                    return;
                _hierarchicalStereoTypeId = value;

                // Validate runs before the notification, so errors are already updated when change
                // handlers run.
                Validate();
                FirePropertyChanged("HierarchicalStereoTypeId");
            }
        }

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                if (_name == value)
                    return;
                _name = value;

                Validate();
                FirePropertyChanged("Name");
            }
        }

        private string _stereoTypeHierarchy;

        public string StereoTypeHierarchy
        {
            get => _stereoTypeHierarchy;
            set
            {
                if (_stereoTypeHierarchy == value)
                    return;
                _stereoTypeHierarchy = value;

                Validate();
                FirePropertyChanged("StereoTypeHierarchy");
            }
        }

        public PatternElementConfigurationArtifactParentRootStereoTypeModel()
        {
        }

        /// <summary>
        /// Yields nothing while EntityId is null and otherwise only this entity's id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Only Name is written out; HierarchicalStereoTypeId and StereoTypeHierarchy only flow
        /// from the view data into this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if a different ViewData type is passed.
            PatternElementConfigurationArtifactParentRootStereoTypeData patternElementConfigurationArtifactParentRootStereoTypeData = (PatternElementConfigurationArtifactParentRootStereoTypeData)viewData;

            patternElementConfigurationArtifactParentRootStereoTypeData.Name = Name;
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            PatternElementConfigurationArtifactParentRootStereoTypeData patternElementConfigurationArtifactParentRootStereoTypeData = (PatternElementConfigurationArtifactParentRootStereoTypeData)viewData;

            // Each assignment goes through its setter, so a load that changes all three values
            // runs Validate three times and raises three notifications.
            HierarchicalStereoTypeId = patternElementConfigurationArtifactParentRootStereoTypeData.HierarchicalStereoTypeId;
            StereoTypeHierarchy = patternElementConfigurationArtifactParentRootStereoTypeData.StereoTypeHierarchy;
            Name = patternElementConfigurationArtifactParentRootStereoTypeData.Name;
        }

        /// <summary>
        /// Each check passes a null error, which clears any error stored under that property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateHierarchicalStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateName();
        }

        private void ValidateHierarchicalStereoTypeId()
        {
            string newValidationError = null;

            SetValidationError("HierarchicalStereoTypeId", newValidationError);
        }
        private void ValidateName()
        {
            string newValidationError = null;

            SetValidationError("Name", newValidationError);
        }
        private void ValidateStereoTypeHierarchy()
        {
            string newValidationError = null;

            SetValidationError("StereoTypeHierarchy", newValidationError);
        }
    }
}
