/*
 * Holds the standard-port part of a port-part node and copies it from
 * StandardPortPartNodeStandardPortPartViewData, writing most of it back. It carries the port's
 * name, id, stereotype name and stereotype id, a second stereotype name and id, and a query-only
 * flag. The public setters store the value, run Validate and notify on change. The two
 * stereotype-name setters are internal, skip Validate and only notify. Id properties compare old
 * and new ids with EqualsIgnoreVersion, so a change that differs only in version is stored without
 * a notification.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Links this view model to StandardPortPartNodeStandardPortPartViewData, the type both copy
    /// methods cast to.
    /// </summary>
    [ViewModel(typeof(StandardPortPartNodeStandardPortPartViewData))]
    public class StandardPortPartNodeStandardPortPartViewModel : ValidatingViewModel
    {
        private string _standardPortName;
        private string _standardPortStereoTypeName;

        #region ViewModel properties

        public string StandardPortName
        {
            get { return _standardPortName; }
            set
            {
                if (_standardPortName != value)
                {
                    string oldValue = _standardPortName;
                    _standardPortName = value;
                    Validate();

                    FirePropertyChanged(nameof(StandardPortName));
                }
            }
        }

        /// <summary>
        /// Settable only inside this assembly. CopyToViewData does not write this value, so it
        /// flows only from view data into the model.
        /// </summary>
        public string StandardPortStereoTypeName
        {
            get => _standardPortStereoTypeName;
            internal set
            {
                if (_standardPortStereoTypeName != value)
                {
                    _standardPortStereoTypeName = value;
                    FirePropertyChanged(nameof(StandardPortStereoTypeName));
                }
            }
        }

        private EntityId _standardPortId;
        public EntityId StandardPortId 
        {
            get { return _standardPortId;}
            set
            {
                EntityId oldValue = _standardPortId;
                _standardPortId = value;
                Validate();

                // Validate runs even when the same id is assigned again. The notification fires
                // for null to an id, but not for the same id at a new version and not for null to
                // null.
                if (oldValue == null && _standardPortId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_standardPortId))
                {
                    FirePropertyChanged(nameof(StandardPortId));
                }
            }
        }
        
        private EntityId _standardPortStereoTypeId;
        public EntityId StandardPortStereoTypeId 
        {
            get { return _standardPortStereoTypeId;}
            set
            {
                EntityId oldValue = _standardPortStereoTypeId;
                _standardPortStereoTypeId = value;
                Validate();

                // Same version-ignoring comparison as StandardPortId: assigning the same
                // stereotype id at another version updates the field silently.
                if (oldValue == null && _standardPortStereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_standardPortStereoTypeId))
                {
                    FirePropertyChanged(nameof(StandardPortStereoTypeId));
                }
            }
        }

        private bool _isQueryOnly;
        public bool IsQueryOnly 
        {
            get { return _isQueryOnly;}
            set
            {
                if (_isQueryOnly != value)
                {
                    bool oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();

                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }

        #endregion

        #region ViewModelParts implementations

        /// <summary>
        /// Each helper called here records a null error for its property, so one call clears
        /// earlier errors on the seven properties it covers.
        /// </summary>
        protected override void Validate()
        {
            ValidateStandardPortName();
            ValidateStandardPortStereoTypeName();
            ValidateStandardPortId();
            ValidateStandardPortStereoTypeId();
            ValidateIsQueryOnly();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
        }

        private void ValidateStardardPortName()
        {
            string validationError = null;
            SetValidationError("StardardPortName", validationError);
        }

        private void ValidateStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStandardPortId()
        {
            string validationError = null;
            SetValidationError(nameof(StandardPortId), validationError);
        }
        
        private void ValidateStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }
        
        private void ValidateIsQueryOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsQueryOnly), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (StandardPortPartNodeStandardPortPartViewData)viewData;

            // All seven values go through their setters. The three id setters always run Validate
            // and the name and flag setters run it only on change, so one load runs Validate three
            // to five times.
            IsQueryOnly = data.IsQueryOnly;
            StandardPortName = data.StandardPortName;
            StandardPortStereoTypeName = data.StandardPortStereoTypeName;
            StandardPortId = data.StandardPortId;
            StandardPortStereoTypeId = data.StandardPortStereoTypeId;
            StereoTypeName = data.StereoTypeName;
            StereoTypeId = data.StereoTypeId;
        }

        /// <summary>
        /// Writes five of the seven values; neither stereotype name is copied out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (StandardPortPartNodeStandardPortPartViewData)viewData;

            data.StandardPortName = StandardPortName;
            data.StandardPortId = StandardPortId;
            data.StandardPortStereoTypeId = StandardPortStereoTypeId;
            data.StereoTypeId = StereoTypeId;
            data.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields the non-null ids among entity, port, port stereotype and second stereotype, in
        /// that order, so at most four and none when all are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (StandardPortId != null)
                yield return StandardPortId;
            if (StandardPortStereoTypeId != null)
                yield return StandardPortStereoTypeId;
            if (StereoTypeId != null)
                yield return StereoTypeId;
        }

        #endregion

        #region Validation

        private string _stereoTypeName;

        public string StereoTypeName
        {
            get => _stereoTypeName;
            // Like StandardPortStereoTypeName, this internal setter skips Validate and is filled
            // only from view data.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        
        private EntityId _stereoTypeId;
        public EntityId StereoTypeId 
        {
            get { return _stereoTypeId;}
            set
            {
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();

                // A version-only change of the same stereotype id is stored without raising
                // StereoTypeId, while null to an id always raises it.
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        private void ValidateStandardPortStereoTypeName()
        {
            string validationError = null;
            SetValidationError(nameof(StandardPortStereoTypeName), validationError);
        }
        
        private void ValidateStandardPortStereoTypeId()
        {
            string validationError = null;
            SetValidationError(nameof(StandardPortStereoTypeId), validationError);
        }

        private void ValidateStandardPortName()
        {
            string validationError = null;
            SetValidationError(nameof(StandardPortName), validationError);
        }

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError("Name", validationError);
        }

        #endregion
    }
}
