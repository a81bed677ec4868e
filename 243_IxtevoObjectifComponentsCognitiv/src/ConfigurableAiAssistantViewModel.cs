/*
 * Represents a configurable AI assistant definition: an editable Name, plus a stereo type name, id
 * and hierarchy that are loaded from ConfigurableAiAssistantViewData. CopyFromViewData reads all
 * four values, but CopyToViewData writes back only Name. The stereo type name and id have internal
 * setters that skip Validate, while Name and StereoTypeHierarchy re-run every validator when they
 * change. The stereo type id is observed alongside the assistant's own id.
 */
namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels
{
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Represents the view model for a configurable AI assistant.
    /// </summary>
    [ViewModelAttribute(typeof(ConfigurableAiAssistantViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class ConfigurableAiAssistantViewModel : ValidatingViewModel
    {
        private string _name;

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // string != compares by value, so assigning an equal name skips both validation
                // and notification.
                if (_name != value)
                {
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private string _stereoTypeName;

        /// <summary>
        /// Gets the name of the stereo type.
        /// </summary>
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                // The internal setter runs no Validate; only a changed string raises a
                // notification.
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        private EntityId _stereoTypeId;

        /// <summary>
        /// Gets or sets the Id of the StereoType.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;

            }
            internal set
            {
                // The old id is kept for the change test below; this setter does not call
                // Validate.
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                // Notifies only on a change from null to non-null, or when the old id is non-null
                // and its EqualsIgnoreVersion with the new id returns false; null over null is
                // silent.
                if ((oldStereoTypeId == null && _stereoTypeId != null) || (oldStereoTypeId != null && !oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }

            }
        }

        private string _stereoTypeHierarchy;

        /// <summary>
        /// Gets or sets the StereoType Hierarchy to which this ConfigurableAiAssistant applies.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    _stereoTypeHierarchy = value;
                    // Validate re-runs all four validators, not only the one for this property.
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        /// <inheritdoc/>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ConfigurableAiAssistantViewData data = (ConfigurableAiAssistantViewData)viewData;

            Name = data.Name;
            // StereoTypeName and StereoTypeId can be set only here or from other code in the same
            // assembly, since their setters are internal.
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
            StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <inheritdoc/>
        protected override void CopyToViewData(ViewData viewData)
        {
            ConfigurableAiAssistantViewData data = (ConfigurableAiAssistantViewData)viewData;
            // Only Name is written back; StereoTypeHierarchy has a public setter but is not copied
            // into the view data.
            data.Name = Name;
        }

        /// <inheritdoc/>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields up to two ids, the assistant's own and its stereo type's, and skips any that
            // is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if(StereoTypeId!=null)
            {
                yield return StereoTypeId;
            }
        }

        /// <inheritdoc/>
        protected override void Validate()
        {
            // Each of the four validators passes a null error, which clears the error for its
            // property.
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            String validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
            String validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            String validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        private void ValidateStereoTypeHierarchy()
        {
            String validationError = null;
            SetValidationError(nameof(StereoTypeHierarchy), validationError);
        }
    }
}
