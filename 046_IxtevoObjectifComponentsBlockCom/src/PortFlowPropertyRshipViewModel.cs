using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// View model for a port-to-flow-property relationship; only the name and id are editable and
    /// written back, while the stereotype fields are read-only to callers outside the assembly.
    /// </summary>
    [ViewModel(typeof(PortFlowPropertyRshipViewData))]
    public class PortFlowPropertyRshipViewModel : ValidatingViewModel
    {
        private string _flowPropertyName;
        private string _flowPropertyStereoTypeName;
        private EntityId _flowPropertyId;
        private EntityId _flowPropertyStereoTypeId;

        #region Properties

        public string FlowPropertyName
        {
            get { return _flowPropertyName; }
            set
            {
                if (_flowPropertyName == value) return;
                _flowPropertyName = value;
                // Validate runs before the notification so that bindings re-reading on
                // PropertyChanged see the new error state.
                Validate();

                FirePropertyChanged("FlowPropertyName");
            }
        }
        public string FlowPropertyStereoTypeName
        {
            get { return _flowPropertyStereoTypeName; }
            internal set
            {
                if (_flowPropertyStereoTypeName == value) return;
                _flowPropertyStereoTypeName = value;

                FirePropertyChanged("FlowPropertyStereoTypeName");
            }
        }
        public EntityId FlowPropertyId
        {
            get { return _flowPropertyId; }
            set
            {
                var oldValue = _flowPropertyId;
                _flowPropertyId = value;
                // Validate runs on every assignment, even when the id is unchanged, because it
                // comes before the equality test.
                Validate();
                // Ids that differ only by version count as equal, so a version bump raises no
                // notification; the old value is needed because the field is already overwritten.
                if (oldValue == null && _flowPropertyId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_flowPropertyId))
                    FirePropertyChanged("FlowPropertyId");
            }
        }
        public EntityId FlowPropertyStereoTypeId
        {
            get { return _flowPropertyStereoTypeId; }
            internal set
            {
                var oldValue = _flowPropertyStereoTypeId;
                _flowPropertyStereoTypeId = value;
                // This follows the same rule as FlowPropertyId but without validation, since the
                // stereotype is only copied in from view data.
                if (oldValue == null && _flowPropertyStereoTypeId != null ||
                    oldValue != null && !oldValue.EqualsIgnoreVersion(_flowPropertyStereoTypeId))
                    FirePropertyChanged("FlowPropertyStereoTypeId");
            }
        }
        #endregion

        #region Constructors
        public PortFlowPropertyRshipViewModel()
        {
        }
        #endregion

        /// <summary>
        /// All four fields are checked on each call, so a change to one field refreshes every error
        /// entry.
        /// </summary>
        protected override void Validate()
        {
            ValidateFlowPropertyName();
            ValidateFlowPropertyStereoTypeName();
            ValidateFlowPropertyId();
            ValidateFlowPropertyStereoTypeId();
        }

        /// <summary>
        /// Validates property 'FlowPropertyName'.
        /// <para>
        /// If validation error message is not empty, overrides the validation message added by view model framework (when displayed in UI).
        /// </para>
        /// </summary>
        private void ValidateFlowPropertyName()
        {
            // Null clears the entry; the same holds for the three checks below, which leave every
            // field valid.
            string validationError = null;
            SetValidationError("FlowPropertyName", validationError);
        }
        /// <summary>
        /// Validates property 'FlowPropertyStereoTypeName'.
        /// <para>
        /// If validation error message is not empty, overrides the validation message added by view model framework (when displayed in UI).
        /// </para>
        /// </summary>
        private void ValidateFlowPropertyStereoTypeName()
        {
            string validationError = null;
            SetValidationError("FlowPropertyStereoTypeName", validationError);
        }
        /// <summary>
        /// Validates property 'FlowPropertyId'.
        /// <para>
        /// If validation error message is not empty, overrides the validation message added by view model framework (when displayed in UI).
        /// </para>
        /// </summary>
        private void ValidateFlowPropertyId()
        {
            string validationError = null;
            SetValidationError("FlowPropertyId", validationError);
        }
        /// <summary>
        /// Validates property 'FlowPropertyStereoTypeId'.
        /// <para>
        /// If validation error message is not empty, overrides the validation message added by view model framework (when displayed in UI).
        /// </para>
        /// </summary>
        private void ValidateFlowPropertyStereoTypeId()
        {
            string validationError = null;
            SetValidationError("FlowPropertyStereoTypeId", validationError);
        }
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (PortFlowPropertyRshipViewData)viewData;

            // Setting the name and id here runs Validate twice during the copy.
            FlowPropertyName = typedViewData.FlowPropertyName;
            FlowPropertyStereoTypeName = typedViewData.FlowPropertyStereoTypeName;
            FlowPropertyId = typedViewData.FlowPropertyId;
            FlowPropertyStereoTypeId = typedViewData.FlowPropertyStereoTypeId;
        }

        /// <summary>
        /// Only the chosen flow property's name and id are written back; the stereotype fields
        /// travel only from view data to this model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (PortFlowPropertyRshipViewData)viewData;

            typedViewData.FlowPropertyName = FlowPropertyName;
            typedViewData.FlowPropertyId = FlowPropertyId;
        }

        /// <summary>
        /// The relationship, its flow property and that property's stereotype are all observed, so
        /// a change to any of them can refresh this view model.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;

            if (FlowPropertyId != null)
                yield return FlowPropertyId;

            if (FlowPropertyStereoTypeId != null)
                yield return FlowPropertyStereoTypeId;

        }
    }
}
