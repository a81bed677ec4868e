/*
 * Holds the semantic side of a requirement containment link: a name, a stereotype, the names and
 * ids of the source and target requirements, and a query-only flag. CopyFromViewData fills these
 * from a RequirementContainsLinkSingleSemanticViewData through the property setters, so each value
 * that differs raises its own property-changed event. CopyToViewData writes back only the name,
 * the two requirement ids and the flag. The public setters run Validate before notifying, and
 * Validate walks every property in a fixed order. GetObservedEntityIds lists the non-null ids this
 * object depends on.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// The attribute pairs this view model with its view data type; both copy methods cast to
    /// exactly that type.
    /// </summary>
    [ViewModel(typeof(RequirementContainsLinkSingleSemanticViewData))]
    public class RequirementContainsLinkSingleSemanticViewModel : ValidatingViewModel
    {
        #region Local Property fields
        private string _name;
        #endregion


        #region GraphEdgePart Property fields
        /// <summary>
        /// The stereotype fields have internal setters only, are filled from view data, and are
        /// never written back from here.
        /// </summary>
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        #endregion

        private string _sourceRequirementName;
        private EntityId _sourceRequirementId;
        private string _targetRequirementName;
        private EntityId _targetRequirementId;
        private bool _isQueryOnly;

        #region GraphEdgePart Properties
        /// <summary>
        /// Compared by string value, so an unchanged name skips both validation and the event.
        /// Validate runs before the event fires, so handlers that read validation state inside the
        /// event already see the updated errors.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldPropertyValue = _name;
                    _name = value;
                    this.Validate();
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get { return _stereoTypeName; }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }
        /// <summary>
        /// The new id is always stored, but the event depends on EqualsIgnoreVersion: an id that it
        /// reports equal to the old one replaces it silently. Going from null to an id always
        /// fires. This setter does not call Validate, unlike the public id setters.
        /// </summary>
        public EntityId StereoTypeId
        {
            get { return _stereoTypeId; }
            internal set
            {
                var oldPropertyValue = _stereoTypeId;
                _stereoTypeId = value;
                if ((oldPropertyValue == null && _stereoTypeId != null) || (oldPropertyValue != null && !oldPropertyValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }
        public string SourceRequirementName
        {
            get { return _sourceRequirementName; }
            internal set
            {
                if (_sourceRequirementName != value)
                {
                    _sourceRequirementName = value;
                    this.FirePropertyChanged("SourceRequirementName");
                }
            }
        }
        /// <summary>
        /// Unlike Name, this setter stores and validates on every assignment, even the same id, and
        /// only afterwards decides whether to notify. For example, replacing the id with one that
        /// EqualsIgnoreVersion treats as equal updates the field and reruns validation but raises
        /// no event.
        /// </summary>
        public EntityId SourceRequirementId
        {
            get { return _sourceRequirementId; }
            set
            {
                var oldPropertyValue = _sourceRequirementId;
                _sourceRequirementId = value;
                this.Validate();
                if ((oldPropertyValue == null && _sourceRequirementId != null) || (oldPropertyValue != null && !oldPropertyValue.EqualsIgnoreVersion(_sourceRequirementId)))
                {
                    this.FirePropertyChanged("SourceRequirementId");
                }
            }
        }

        public string TargetRequirementName
        {
            get
            {
                return _targetRequirementName;
            }
            internal set
            {
                if (_targetRequirementName != value)
                {
                    _targetRequirementName = value;
                    this.FirePropertyChanged("TargetRequirementName");
                }
            }
        }
        /// <summary>
        /// Follows the same store, validate, then compare sequence as SourceRequirementId.
        /// </summary>
        public EntityId TargetRequirementId
        {
            get
            {
                return _targetRequirementId;
            }
            set
            {
                var oldPropertyValue = _targetRequirementId;
                _targetRequirementId = value;
                Validate();
                if ((oldPropertyValue == null && _targetRequirementId != null)||(oldPropertyValue != null && !oldPropertyValue.EqualsIgnoreVersion(_targetRequirementId)))
                {
                    FirePropertyChanged("TargetRequirementId");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Called from each public setter. Every helper below records a null error under its own
        /// property name, so after a run none of the eight properties has a recorded error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateSourceRequirementName();
            ValidateSourceRequirementId();
            ValidateTargetRequirementName();
            ValidateTargetRequirementId();
            ValidateIsQueryOnly();
        }
        private void ValidateName()
        {
            string validation = null;
            this.SetValidationError("Name", validation);
        }
        private void ValidateStereoTypeName()
        {
            var validation = (string)null;
            this.SetValidationError("StereoTypeName", validation);
        }

        private void ValidateStereoTypeId()
        {
            var validation = (string)null;
            this.SetValidationError("StereoTypeId", validation);
        }
        private void ValidateSourceRequirementName()
        {
            var validation = (string)null;
            this.SetValidationError("SourceRequirementName", validation);
        }

        private void ValidateSourceRequirementId()
        {
            var validation = (string)null;
            this.SetValidationError("SourceRequirementId", validation);
        }
        private void ValidateTargetRequirementName()
        {
            var validation = (string)null;
            this.SetValidationError("TargetRequirementName", validation);
        }

        private void ValidateTargetRequirementId()
        {
            var validation = (string)null;
            this.SetValidationError("TargetRequirementId", validation);
        }


        #endregion

        #region Data Synchronization
        /// <summary>
        /// Assigns through the properties rather than the fields, so each differing value raises
        /// its event, and the public id setters rerun Validate even when unchanged. The cast throws
        /// InvalidCastException if a different ViewData type is passed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var requirementContainsLinkSingleSemanticViewData = (RequirementContainsLinkSingleSemanticViewData)viewData;
            Name = requirementContainsLinkSingleSemanticViewData.Name;
            StereoTypeName = requirementContainsLinkSingleSemanticViewData.StereoTypeName;
            StereoTypeId = requirementContainsLinkSingleSemanticViewData.StereoTypeId;
            SourceRequirementName = requirementContainsLinkSingleSemanticViewData.SourceRequirementName;
            SourceRequirementId = requirementContainsLinkSingleSemanticViewData.SourceRequirementId;
            TargetRequirementName = requirementContainsLinkSingleSemanticViewData.TargetRequirementName;
            TargetRequirementId = requirementContainsLinkSingleSemanticViewData.TargetRequirementId;
            IsQueryOnly = requirementContainsLinkSingleSemanticViewData.IsQueryOnly;
        }
        /// <summary>
        /// Writes only the values with public setters; the stereotype and the requirement names
        /// flow one way, from view data into this object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var requirementContainsLinkSingleSemanticViewData = (RequirementContainsLinkSingleSemanticViewData)viewData;
            requirementContainsLinkSingleSemanticViewData.Name = Name;
            requirementContainsLinkSingleSemanticViewData.SourceRequirementId = SourceRequirementId;
            requirementContainsLinkSingleSemanticViewData.TargetRequirementId = TargetRequirementId;
            requirementContainsLinkSingleSemanticViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields in a fixed order (own EntityId, stereotype, source, target) and skips nulls, so
        /// an unlinked end adds nothing. As an iterator it reads the current property values each
        /// time it is enumerated.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
            if (SourceRequirementId != null)
                yield return SourceRequirementId;
            if (TargetRequirementId != null)
                yield return TargetRequirementId;
        }
        #endregion

        /// <summary>
        /// The bool comparison gates the whole setter: assigning true over true does nothing.
        /// </summary>
        public bool IsQueryOnly
        {
            get { return _isQueryOnly; }
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldPropertyValue = _isQueryOnly;
                    _isQueryOnly = value;
                    this.Validate();
                    this.FirePropertyChanged("IsQueryOnly");
                }
            }
        }

        private void ValidateIsQueryOnly()
        {
            string validation = null;
            this.SetValidationError("IsQueryOnly", validation);
        }
    }
}
