/*
 * Holds a reference to a block diagram for display and editing. The name, stereotype name and
 * stereotype hierarchy arrive through CopyFromViewData, and the diagram id and stereotype id also
 * have public setters. Only the two ids are written back by CopyToViewData. Setting either id, or
 * changing the hierarchy, reruns Validate before the change notification goes out. Non-null ids
 * feed GetObservedEntityIds, and the diagram id alone forms the deviance command context.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Pairs this view model with BlockDiagramReferenceViewData, the type that CopyFromViewData and
    /// CopyToViewData cast their argument to.
    /// </summary>
    [ViewModel(typeof(BlockDiagramReferenceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class BlockDiagramReferenceViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _blockDiagramId;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// The setter is internal and fires only when the string really changes. Unlike the id
        /// setters, it does not call Validate.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    this.FirePropertyChanged("Name");
                }
            }
        }

        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    this.FirePropertyChanged("StereoTypeName");
                }
            }
        }

        public EntityId BlockDiagramId
        {
            get
            {
                return _blockDiagramId;
            }
            set
            {
                // The field is written before the comparison, so it always holds the new value
                // even when no notification follows.
                var oldValue = _blockDiagramId;
                _blockDiagramId = value;
                // Validation runs before PropertyChanged, so listeners reacting to BlockDiagramId
                // already see the refreshed validation errors.
                Validate();
                // Fires when the id goes from null to non-null, or when a non-null old id is not
                // EqualsIgnoreVersion to the new one. A null-to-null assignment stays silent.
                if ((oldValue == null && _blockDiagramId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_blockDiagramId)))
                {
                    this.FirePropertyChanged("BlockDiagramId");
                }
            }
        }

        /// <summary>
        /// Same pattern as BlockDiagramId: assign, validate, then notify only when
        /// EqualsIgnoreVersion reports a different id.
        /// </summary>
        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if ((oldValue == null && _stereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    this.FirePropertyChanged("StereoTypeId");
                }
            }
        }

        /// <summary>
        /// Runs five validators in a fixed order. Each one passes a null message to
        /// SetValidationError under its own property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateBlockDiagramId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateBlockDiagramName()
        {
            string errorMessage = null;

            this.SetValidationError("BlockDiagramName", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            this.SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateBlockDiagramId()
        {
            string errorMessage = null;

            this.SetValidationError("BlockDiagramId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            this.SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Values go through the property setters, so each change raises its own notification. The
        /// two id setters validate unconditionally, so one copy runs Validate at least twice, and a
        /// third time if the hierarchy changed.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // A direct cast: view data of any other type throws InvalidCastException.
            var data = (BlockDiagramReferenceViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.BlockDiagramId = data.BlockDiagramId;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Only the two ids are written back. Name, stereotype name and hierarchy flow one way,
        /// from view data into this view model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (BlockDiagramReferenceViewData)viewData;
            data.BlockDiagramId = this.BlockDiagramId;
            data.StereoTypeId = this.StereoTypeId;
        }

        /// <summary>
        /// Yields, in order, this view model's own EntityId, the diagram id and the stereotype id,
        /// skipping nulls, so the sequence holds zero to three items.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.BlockDiagramId != null)
            {
                yield return this.BlockDiagramId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }

        private void ValidateName()
        {
            string errorMessage = null;

            this.SetValidationError("Name", errorMessage);
        }

        /// <summary>
        /// Unlike Name, this setter is public and reruns Validate, but only when the string
        /// actually changes.
        /// </summary>
        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }

            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    // As in the id setters, validation comes before the notification.
                    this.Validate();
                    this.FirePropertyChanged(nameof(this.StereoTypeHierarchy));
                }
            }
        }

        private void ValidateStereoTypeHierarchy()
        {
            string errorMessage = null;

            this.SetValidationError(nameof(this.StereoTypeHierarchy), errorMessage);
        }

        /// <summary>
        /// Yields exactly one item, the BlockDiagramId, with no null check. The deviance command
        /// context is therefore the referenced diagram, not this view model's own EntityId.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return BlockDiagramId;
        }

        /// <summary>
        /// Reports true for every instance of this type.
        /// </summary>
        public override bool IsReferenceViewModel => true;
    }
}
