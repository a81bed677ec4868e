using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// A view model for an element group criterium.
    /// </summary>
    [ViewModel(typeof(ElementGroupCriterionViewData))]
    public class ElementGroupCriterionViewModel : ValidatingViewModel
    {
        #region public properties

        /// <summary>
        /// Gets the stereo type name.
        /// </summary>
        public string StereoTypeName
        {
            get => _stereoTypeName;
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        private string _stereoTypeName;

        /// <summary>
        /// Gets or sets the stereo type id.
        /// </summary>
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            set
            {
                // The old value is kept only to decide whether a change notification is needed.
                EntityId oldValue = _stereoTypeId;
                _stereoTypeId = value;
                // Validation runs on every assignment, even when the identifier is unchanged.
                Validate();
                // Identifiers that differ only in version count as equal and raise no
                // notification; a change from a value to null is not reported either.
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        private EntityId _stereoTypeId;

        #endregion public properties

        #region constructors

        public ElementGroupCriterionViewModel()
        {
        }

        #endregion constructors

        #region protected/private methods

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            // Both checks run on every validation, whichever property changed.
            ValidateStereoTypeName();
            ValidateStereoTypeId();
        }

        /// <summary>
        /// Validates the property <see cref="StereoTypeName"/>.
        /// </summary>
        void ValidateStereoTypeName()
        {
            // No rule applies yet, so any earlier error on the name is cleared.
            string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        /// <summary>
        /// Validates the property <see cref="StereoTypeId"/>.
        /// </summary>
        void ValidateStereoTypeId()
        {
            // Always clears the error for the identifier.
            string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementGroupCriterionViewData data = (ElementGroupCriterionViewData)viewData;
            StereoTypeName = data.StereoTypeName;
            // The identifier goes through its setter, which validates and raises the change.
            StereoTypeId = data.StereoTypeId;
        }

        /// <summary>
        /// Copies the values from <see cref="ValidatingViewModel"/> to the given <paramref name="viewData"/>.
        /// </summary>
        /// <param name="viewData">The view data retrieve the data from the view model.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ElementGroupCriterionViewData modelViewData = (ElementGroupCriterionViewData)viewData;
            // Only the identifier flows back; the name is display-only and is not written to the
            // view data.
            modelViewData.StereoTypeId = StereoTypeId;
        }

        /// <summary>
        /// See <see cref="ViewModel.GetObservedEntityIds"/>
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            // The selected stereotype is observed too, so changes to it refresh this criterion.
            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }
        #endregion protected/private methods
    }
}
