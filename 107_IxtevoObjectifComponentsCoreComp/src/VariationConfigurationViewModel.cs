/*
 * Holds the chosen variation for a configuration dialog: its name, its EntityId and the variation
 * point name. All three are loaded from VariationConfigurationViewData through their setters, but
 * only VariationId is written back. The view model observes its own id and the selected
 * variation's id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for variations configuration dialog.
    /// </summary>
    [ViewModel(typeof(VariationConfigurationViewData))]
    public class VariationConfigurationViewModel : ValidatingViewModel
    {
        private string _variationName;
        private EntityId _variationId;
        private string _variationPointName;

        public VariationConfigurationViewModel()
        {
        }

        /// <summary>
        /// Name of the selected variation which represents the configuration.
        /// </summary>
        public string VariationName
        {
            get { return _variationName; }
            // The setter is internal and skips Validate. Code outside the assembly changes the
            // name through SetVariationName.
            internal set
            {
                if (_variationName != value)
                {
                    _variationName = value;
                    FirePropertyChanged("VariationName");
                }
            }
        }

        public void SetVariationName(string name)
        {
            VariationName = name;
        }

        /// <summary>
        /// EntityId of the selected varioation which represents the configuration.
        /// </summary>
        public EntityId VariationId
        {
            get { return _variationId; }
            // Always stores the value and validates, then notifies only when the id changed,
            // ignoring version. For example, replacing an id with the same id at another version
            // updates the field silently. Null to null does not notify.
            set
            {
                EntityId oldValue = _variationId;
                _variationId = value;
                Validate();
                if ((oldValue == null && _variationId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_variationId)))
                {
                    FirePropertyChanged(nameof(VariationId));
                }
            }
        }

        public string VariationPointName
        {
            get { return _variationPointName; }
            set
            {
                if (_variationPointName != value)
                {
                    string oldValue = _variationPointName;
                    _variationPointName = value;
                    Validate();
                    FirePropertyChanged(nameof(VariationPointName));
                }
            }
        }

        #region Validation

        /// <summary>
        /// Runs the three checks in order; each passes null for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateVariationName();
            ValidateVariationId();
            ValidateVariationPointName();
        }

        private void ValidateVariationName()
        {
            string validationError = null;            
            SetValidationError("VariationName", validationError);
        }

        private void ValidateVariationId()
        {
            string validationError = null;            
            SetValidationError("VariationId", validationError);
        }

        private void ValidateVariationPointName()
        {
            string validationError = null;            
            SetValidationError("VariationPointName", validationError);            
        }

        #endregion

        #region ViewData handling

        protected override void CopyFromViewData(ViewData viewData)
        {
            VariationConfigurationViewData vvm = (VariationConfigurationViewData)viewData;
            // VariationName goes through the internal setter, so loading it raises a notification
            // but no validation.
            VariationName = vvm.VariationName;
            VariationId = vvm.VariationId;
            VariationPointName = vvm.VariationPointName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            VariationConfigurationViewData vvd = (VariationConfigurationViewData)viewData;
            // Name and variation point name are read from the view data but not copied back here.
            vvd.VariationId = VariationId;              
        }

        /// <summary>
        /// Yields up to two ids, the own EntityId and then VariationId, skipping whichever is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (VariationId != null)
            {
                yield return VariationId;
            }
        }

        #endregion
    }
}
