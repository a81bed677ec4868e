/*
 * Represents one variation assigned to an element: the variation's name, its entity id and the
 * name of its variation point, all filled from VariationAssetViewData. CopyFromViewData sets all
 * three through their setters, each raising its own change notification. CopyToViewData writes
 * back only VariationId. GetObservedEntityIds reports both this model's id and the variation's id.
 * ElementVariationViewModel keeps these items in its AssignedVariations collection.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    [ViewModel(typeof(VariationAssetViewData))]
    public class VariationAssetViewModel : ValidatingViewModel
    {
        #region Fields

        private string _variationName;
        private EntityId _variationId;
        private string _variationPointName;

        #endregion Fields

        #region Constructors

        public VariationAssetViewModel()
        {
        }

        #endregion Constructors
        
        #region Properties

        #region VariationName

        /// <summary>
        /// Gets or sets the variationName.
        /// </summary>
        /// <value>
        /// The variationName.
        /// </value>
        public string VariationName
        {
            get => _variationName;

            // The setter is internal and, unlike the other two setters, does not call Validate.
            // SetVariationName is the public way to reach it.
            internal set
            {
                if (_variationName != value)
                {
                    _variationName = value;
                    FirePropertyChanged("VariationName");
                }
            }
        }

        #endregion VariationName
        
        #region VariationId

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// Id of the variation
        /// </value>
        public EntityId VariationId
        {
            get => _variationId;

            set
            {
                // The old id is kept so the comparison can run after the new value is stored and
                // validated.
                EntityId variationId = _variationId;

                _variationId = value;
                // Validate runs on every assignment, even when the id does not change.
                Validate();

                // A notification is raised for null to a value, or for a different entity ignoring
                // version. The same entity at a new version, or null to null, raises nothing.
                if (variationId == null && _variationId != null || (variationId != null && !variationId.EqualsIgnoreVersion(_variationId)))
                {
                    FirePropertyChanged("VariationId");
                }
            }
        }

        #endregion VariationId
        
        #region VariationPointName

        /// <summary>
        /// Gets or sets the variationPointName.
        /// </summary>
        /// <value>
        /// The variationPointName
        /// </value>
        public string VariationPointName
        {
            get
            {
                return _variationPointName;
            }
            set
            {
                // Validation runs before the notification, so the validation entries are already
                // updated when listeners hear of the change.
                if (_variationPointName != value)
                {
                    _variationPointName = value;
                    Validate();
                    FirePropertyChanged("VariationPointName");
                }
            }
        }

        #endregion VariationPointName

        #region Validation

        /// <summary>
        /// Validates this instance.
        /// </summary>
        protected override void Validate()
        {
            // Validates in a fixed order (name, id, point name), and each step sets a null error
            // for its own key.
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

        #endregion Validation
        
              private void ValidateVariationPointName()
        {
            string validationError = null;
            SetValidationError("VariationPointName", validationError);
        }

        #endregion Properties

        #region CopyFromViewData

        /// <summary>
        /// Copy all properties from view data.
        /// </summary>
        /// <param name="viewData">
        /// The view data.
        /// </param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var concreteViewData = (VariationAssetViewData)viewData;
            // Assigned through the setters in this order, so each one runs its own change check
            // and notification. The id and point name setters also validate.
            VariationName = concreteViewData.VariationName;
            VariationId = concreteViewData.VariationId;
            VariationPointName = concreteViewData.VariationPointName;
        }

        #endregion CopyFromViewData

        #region CopyToViewData

        /// <summary>
        /// Copies the ViewModel to a ViewData.
        /// </summary>
        /// <param name="viewData">
        /// The view data.
        /// </param>
        protected override void CopyToViewData(ViewData viewData)
        {
            var concreteViewData = (VariationAssetViewData)viewData;
            // Only VariationId is written back; VariationName and VariationPointName are not
            // copied to the view data.
            concreteViewData.VariationId = VariationId;

        }

        #endregion CopyToViewData

        #region GetObservedEntityIds

        /// <summary>
        /// Gets the observed entity ids.
        /// </summary>
        /// <returns>
        /// The observed entity ids.
        /// </returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields EntityId and then VariationId, skipping any null, so zero to two ids result.
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (VariationId != null)
            {
                yield return VariationId;
            }
        }

        #endregion GetObservedEntityIds

        /// <summary>
        /// Public wrapper around the internal VariationName setter; it raises VariationName only
        /// when the name differs.
        /// </summary>
        public void SetVariationName(string name)
        {
            VariationName = name;
        }
    }
}
