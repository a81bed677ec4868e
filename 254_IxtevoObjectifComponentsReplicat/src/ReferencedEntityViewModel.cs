using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
    /// <summary>
    /// View model of a referenced entity in export dependencies view.
    /// </summary>
    [ViewModel(typeof(ReferencedEntityViewData))]
    public class ReferencedEntityViewModel : ValidatingViewModel
    {
        #region public properties

        /// <summary>
        /// Gets the Guid used in replication.
        /// </summary>
        public System.Guid ConflictUuid
        {
            get => _conflictUuid;
            set
            {
                // Guid comparison is by value, so an equal identifier raises nothing.
                if (_conflictUuid != value)
                {
                    // The previous identifier is captured but not otherwise used.
                    System.Guid oldValue = _conflictUuid;
                    _conflictUuid = value;
                    Validate();
                    FirePropertyChanged(nameof(ConflictUuid));
                }
            }
        }
        private System.Guid _conflictUuid;

        /// <summary>
        /// Gets the entity path.
        /// </summary>
        public string HierarchicalEntityId
        {
            get => _hierarchicalEntityId;
            set
            {
                if (_hierarchicalEntityId != value)
                {
                    string oldValue = _hierarchicalEntityId;
                    _hierarchicalEntityId = value;
                    // Validation comes before notification, so listeners see errors that are
                    // current.
                    Validate();
                    FirePropertyChanged(nameof(HierarchicalEntityId));
                }
            }
        }
        private string _hierarchicalEntityId;

        #endregion

        #region constructors

        public ReferencedEntityViewModel()
        {
        }

        #endregion constructors

        #region protected/private methods

        /// <summary>
        /// Validates the view model.
        /// </summary>
        protected override void Validate()
        {
            // Both properties are checked together whenever either one changes.
            ValidateConflictUuid();
            ValidateHierarchicalEntityId();
        }

        /// <summary>
        /// Validates the property <see cref="ConflictUuid"/>.
        /// </summary>
        void ValidateConflictUuid()
        {
            string validationError = null;
            SetValidationError(nameof(ConflictUuid), validationError);
        }
        /// <summary>
        /// Validates the property <see cref="HierarchicalEntityId"/>.
        /// </summary>
        void ValidateHierarchicalEntityId()
        {
            string validationError = null;
            SetValidationError(nameof(HierarchicalEntityId), validationError);
        }
        /// <summary>
        /// Copies values from the data object into the view model.
        /// </summary>
        /// <param name="viewData">Data object used to transfer data of a view model.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ReferencedEntityViewData data = (ReferencedEntityViewData)viewData;
            // Both setters validate and notify separately, so a load can validate twice.
            ConflictUuid = data.ConflictUuid;
            HierarchicalEntityId = data.HierarchicalEntityId;
        }

        /// <summary>
        /// Copies the values from <see cref="ValidatingViewModel"/> to the given <paramref name="viewData"/>.
        /// </summary>
        /// <param name="viewData">The view data retrieve the data from the view model.</param>
        protected override void CopyToViewData(ViewData viewData)
        {
            ReferencedEntityViewData modelViewData = (ReferencedEntityViewData)viewData;
            modelViewData.ConflictUuid = ConflictUuid;
            // Both values round-trip to the view data unchanged.
            modelViewData.HierarchicalEntityId = HierarchicalEntityId;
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
        }
        #endregion protected/private methods
    }
}
