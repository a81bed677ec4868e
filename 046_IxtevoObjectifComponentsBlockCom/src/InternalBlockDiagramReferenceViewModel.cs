/*
 * Holds a reference to an internal block diagram. The name, stereotype name and hierarchy are
 * loaded from InternalBlockDiagramReferenceViewData. The internal diagram id and stereotype id
 * have public setters and are the only values copied back. Setting either id, or changing the
 * hierarchy, runs Validate across all five per-property validators before PropertyChanged fires.
 * The non-null ids are the observed entities, and the diagram id alone is the deviance command
 * context.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Ties this view model to InternalBlockDiagramReferenceViewData, the type both copy methods
    /// cast to.
    /// </summary>
    [ViewModel(typeof(InternalBlockDiagramReferenceViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Dynamic)]
    public class InternalBlockDiagramReferenceViewModel : ValidatingViewModel
    {
        private string _name;
        private string _stereoTypeName;
        private EntityId _internalBlockDiagramId;
        private EntityId _stereoTypeId;
        private string _stereoTypeHierarchy;

        /// <summary>
        /// Internal setter that notifies only on a real change and does not trigger validation.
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

        public EntityId InternalBlockDiagramId
        {
            get
            {
                return _internalBlockDiagramId;
            }
            set
            {
                // The new id is stored before the comparison, so the field is updated even when no
                // event is raised.
                var oldValue = _internalBlockDiagramId;
                _internalBlockDiagramId = value;
                // Runs on every assignment, even an unchanged one, and before the notification, so
                // validation errors are current when listeners react.
                Validate();
                // Raises the event for null to non-null, or when EqualsIgnoreVersion says a
                // non-null old id differs from the new one. A null-to-null assignment is silent.
                if ((oldValue == null && _internalBlockDiagramId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_internalBlockDiagramId)))
                {
                    this.FirePropertyChanged("InternalBlockDiagramId");
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            set
            {
                // Mirrors the InternalBlockDiagramId setter: store, validate, then notify on an id
                // change.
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
        /// Calls every validator in a fixed order. Each sets a null error for its property's name.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateStereoTypeName();
            ValidateInternalBlockDiagramId();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
        }

        private void ValidateName()
        {
            string errorMessage = null;

            this.SetValidationError("Name", errorMessage);
        }

        private void ValidateStereoTypeName()
        {
            string errorMessage = null;

            this.SetValidationError("StereoTypeName", errorMessage);
        }

        private void ValidateInternalBlockDiagramId()
        {
            string errorMessage = null;

            this.SetValidationError("InternalBlockDiagramId", errorMessage);
        }

        private void ValidateStereoTypeId()
        {
            string errorMessage = null;

            this.SetValidationError("StereoTypeId", errorMessage);
        }

        /// <summary>
        /// Goes through the setters, so notifications fire per changed value. Validate runs at
        /// least twice, once per id setter, plus once more if the hierarchy string differs.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if given any other view data type.
            var data = (InternalBlockDiagramReferenceViewData)viewData;
            this.Name = data.Name;
            this.StereoTypeName = data.StereoTypeName;
            this.InternalBlockDiagramId = data.InternalBlockDiagramId;
            this.StereoTypeId = data.StereoTypeId;
            this.StereoTypeHierarchy = data.StereoTypeHierarchy;
        }

        /// <summary>
        /// Writes back only the two ids. The display strings are never copied out.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (InternalBlockDiagramReferenceViewData)viewData;
            data.InternalBlockDiagramId = this.InternalBlockDiagramId;
            data.StereoTypeId = this.StereoTypeId;
        }

        /// <summary>
        /// Yields its own EntityId, then InternalBlockDiagramId, then StereoTypeId, leaving out any
        /// that are null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }
            if (this.InternalBlockDiagramId != null)
            {
                yield return this.InternalBlockDiagramId;
            }
            if (this.StereoTypeId != null)
            {
                yield return this.StereoTypeId;
            }
        }

        public string StereoTypeHierarchy
        {
            get
            {
                return this._stereoTypeHierarchy;
            }

            // Public setter that validates and notifies only when the new string differs from the
            // stored one.
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    string oldValue = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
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
        /// Always yields a single item, InternalBlockDiagramId, without checking for null, so
        /// commands act in the context of the referenced diagram.
        /// </summary>
        protected override IEnumerable<EntityId> GetDevianceCommandContextEntityIds()
        {
            yield return InternalBlockDiagramId;
        }

        /// <summary>
        /// Returns true for every instance of this type.
        /// </summary>
        public override bool IsReferenceViewModel => true;
    }
}
