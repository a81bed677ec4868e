/*
 * Holds the two sides of an entity conflict, each with an entity id, a name, a revision point and
 * a revision time, along with four boolean flags, and mirrors all of them to and from
 * ConflictEntityInfoViewData. CopyFromViewData assigns through the property setters, so every
 * assignment runs the setter's change check, reruns Validate over all properties and may raise a
 * change notification. CopyToViewData writes the current values back in the same order. Validate
 * calls one check per property, and each shown check passes a constant null error.
 * GetObservedEntityIds reports the base EntityId plus whichever of the source and target ids are
 * set.
 */
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;


namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// The attribute pairs this class with ConflictEntityInfoViewData, the type both copy methods
    /// cast their argument to; passing any other ViewData makes those casts throw
    /// InvalidCastException.
    /// </summary>
    [ViewModel(typeof(ConflictEntityInfoViewData))]
    public class ConflictEntityInfoViewModel : ValidatingViewModel 
    {
        private EntityId _sourceEntityId;

        public EntityId SourceEntityId
        {
            get
            {
                return _sourceEntityId;
            }
            set
            {
                // Unlike the other setters, this one has no early return: it stores the value and
                // reruns Validate even when the value is unchanged, and only afterwards decides
                // whether to notify.
                EntityId oldValue = _sourceEntityId;
                _sourceEntityId = value;
                
                Validate();

                // Going from null to a non-null id always notifies, and going from null to null
                // never does.
                if (oldValue == null && _sourceEntityId != null) 
                {
                    FirePropertyChanged(nameof(SourceEntityId));
                }
                else if (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceEntityId))
                {
                    FirePropertyChanged(nameof(SourceEntityId));
                }
            }
        }
        
        private string _sourceName;

        public string SourceName
        {
            get
            {
                return _sourceName;
            }
            set
            {
                // The common setter pattern is to return on an equal value, otherwise store it,
                // rerun Validate for every property and then raise PropertyChanged. String ==
                // compares by ordinal value, so a change of case alone counts as a change.
                if (_sourceName == value) return;
                _sourceName = value;
                Validate();
                FirePropertyChanged(nameof(SourceName));
            }
        }

        private long _sourceRevisionPoint;

        public long SourceRevisionPoint
        {
            get
            {
                return _sourceRevisionPoint;
            }
            set
            {
                if (_sourceRevisionPoint == value) return;
                _sourceRevisionPoint = value;
                Validate();
                FirePropertyChanged(nameof(SourceRevisionPoint));
            }
        }

        private DateTime _sourceRevisionTime;

        public DateTime SourceRevisionTime
        {
            get
            {
                return _sourceRevisionTime;
            }
            set
            {
                // DateTime equality compares ticks only, so assigning the same instant with a
                // different Kind is treated as unchanged and is not stored.
                if (_sourceRevisionTime == value) return;
                _sourceRevisionTime = value;
                Validate();
                FirePropertyChanged(nameof(SourceRevisionTime));
            }
        }
        
        private EntityId _targetEntityId;

        public EntityId TargetEntityId
        {
            get
            {
                return _targetEntityId;
            }
            set
            {
                // Uses the same notification rule as SourceEntityId: null to non-null notifies,
                // and a non-null old id notifies only when EqualsIgnoreVersion reports a mismatch.
                EntityId oldValue = _targetEntityId;
                _targetEntityId = value;

                Validate();

                if (oldValue == null && _targetEntityId != null)
                {
                    FirePropertyChanged(nameof(TargetEntityId));
                }
                else if (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetEntityId))
                {
                    FirePropertyChanged(nameof(TargetEntityId));
                }
            }
        }

        private string _targetName;

        public string TargetName
        {
            get
            {
                return _targetName;
            }
            set
            {
                if (_targetName == value) return;
                _targetName = value;
                Validate();
                FirePropertyChanged(nameof(TargetName));
            }
        }

        private long _targetRevisionPoint;

        public long TargetRevisionPoint
        {
            get
            {
                return _targetRevisionPoint;
            }
            set
            {
                if (_targetRevisionPoint == value) return;
                _targetRevisionPoint = value;
                Validate();
                FirePropertyChanged(nameof(TargetRevisionPoint));
            }
        }

        private DateTime _targetRevisionTime;

        public DateTime TargetRevisionTime
        {
            get
            {
                return _targetRevisionTime;
            }
            set
            {
                if (_targetRevisionTime == value) return;
                _targetRevisionTime = value;
                Validate();
                FirePropertyChanged(nameof(TargetRevisionTime));
            }
        }

        private bool _isRevisionCompare;

        public bool IsRevisionCompare
        {
            get
            {
                return _isRevisionCompare;
            }
            set
            {
                if (_isRevisionCompare == value) return;
                _isRevisionCompare = value;
                Validate();
                // The notification name here is a string literal rather than nameof, so renaming
                // the property leaves this literal unchanged.
                FirePropertyChanged("IsRevisionCompare");
            }
        }


        /// <summary>
        /// Called from every setter, so any property change reruns all twelve checks in this fixed
        /// order; each check passes its own property name as the key to SetValidationError.
        /// </summary>
        protected override void Validate()
        {
            ValidateSourceEntityId();
            ValidateSourceName();
            ValidateSourceRevisionPoint();
            ValidateSourceRevisionTime();
            ValidateTargetEntityId();
            ValidateTargetName();
            ValidateTargetRevisionPoint();
            ValidateTargetRevisionTime();
            ValidateIsRevisionCompare();
            ValidateIsOriginalToVariant();
            ValidateIsVariantToOriginal();
            ValidateIsTemplateToProject();
        }
        
        /// <summary>
        /// Each assignment goes through its setter, so loading runs Validate once for every
        /// property that actually changes, plus once for each entity-id assignment, which has no
        /// equality skip.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var conflict = (ConflictEntityInfoViewData) viewData;

            SourceEntityId = conflict.SourceEntityId;
            SourceName = conflict.SourceName;
            SourceRevisionPoint = conflict.SourceRevisionPoint;
            SourceRevisionTime = conflict.SourceRevisionTime;
            TargetEntityId = conflict.TargetEntityId;
            TargetName = conflict.TargetName;
            TargetRevisionPoint = conflict.TargetRevisionPoint;
            TargetRevisionTime = conflict.TargetRevisionTime;
            IsRevisionCompare = conflict.IsRevisionCompare;
            IsOriginalToVariant = conflict.IsOriginalToVariant;
            IsVariantToOriginal = conflict.IsVariantToOriginal;
            IsTemplateToProject = conflict.IsTemplateToProject;
        }

        /// <summary>
        /// Writes all twelve values back, including the four flags, in the same order in which
        /// CopyFromViewData reads them.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var conflict = (ConflictEntityInfoViewData) viewData;
            
            conflict.SourceEntityId = SourceEntityId;
            conflict.SourceName = SourceName;
            conflict.SourceRevisionPoint = SourceRevisionPoint;
            conflict.SourceRevisionTime = SourceRevisionTime;
            conflict.TargetEntityId = TargetEntityId;
            conflict.TargetName = TargetName;
            conflict.TargetRevisionPoint = TargetRevisionPoint;
            conflict.TargetRevisionTime = TargetRevisionTime;
            conflict.IsRevisionCompare = IsRevisionCompare;
            conflict.IsOriginalToVariant = IsOriginalToVariant;
            conflict.IsVariantToOriginal = IsVariantToOriginal;
            conflict.IsTemplateToProject = IsTemplateToProject;
        }

        /// <summary>
        /// An iterator that yields lazily in the order base EntityId, source, target, skipping
        /// nulls. For example, with only TargetEntityId set it yields exactly one id; if source and
        /// target are the same id, that id is yielded twice.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (SourceEntityId != null)
            {
                yield return SourceEntityId;
            }

            if (TargetEntityId != null)
            {
                yield return TargetEntityId;
            }
        }
        /// <summary>
        /// Each per-property check from here on passes a constant null error under its property's
        /// name, so none of them adds an error message.
        /// </summary>
        private void ValidateSourceEntityId()
        {
            const string validationError = null;
            SetValidationError(nameof(SourceEntityId), validationError);
        }
        private void ValidateSourceName()
        {
            const string validationError = null;
            SetValidationError(nameof(SourceName), validationError);
        }

        private void ValidateSourceRevisionPoint()
        {
            const string validationError = null;
            SetValidationError(nameof(SourceRevisionPoint), validationError);
        }

        private void ValidateSourceRevisionTime()
        {
            const string validationError = null;
            SetValidationError(nameof(SourceRevisionTime), validationError);
        }

        

        private void ValidateTargetEntityId()
        {
            const string validationError = null;
            SetValidationError(nameof(TargetEntityId), validationError);
        }

        private void ValidateTargetName()
        {
            const string validationError = null;
            SetValidationError(nameof(TargetName), validationError);
        }

        private void ValidateTargetRevisionPoint()
        {
            const string validationError = null;
            SetValidationError(nameof(TargetRevisionPoint), validationError);
        }

        private void ValidateTargetRevisionTime()
        {
            const string validationError = null;
            SetValidationError(nameof(TargetRevisionTime), validationError);
        }

        private void ValidateImportType()
        {
            const string validationError = null;
            SetValidationError("ImportType", validationError);
        }

        /// <summary>
        /// The three direction flags are independent booleans with separate fields; no code here
        /// keeps them mutually exclusive.
        /// </summary>
        private bool _isOriginalToVariant;

        public bool IsOriginalToVariant
        {
            get
            {
                return _isOriginalToVariant;
            }
            set
            {
                if (_isOriginalToVariant == value) return;
                _isOriginalToVariant = value;
                Validate();
                FirePropertyChanged(nameof(IsOriginalToVariant));
            }
        }
        
        private bool _isVariantToOriginal;

        public bool IsVariantToOriginal
        {
            get
            {
                return _isVariantToOriginal;
            }
            set
            {
                if (_isVariantToOriginal == value) return;
                _isVariantToOriginal = value;
                Validate();
               FirePropertyChanged(nameof(IsVariantToOriginal));
            }
        }

        /// <summary>
        /// Keyed by the same string literal that IsRevisionCompare uses for its change
        /// notification.
        /// </summary>
        private void ValidateIsRevisionCompare()
        {
            const string validationError = null;
            SetValidationError("IsRevisionCompare", validationError);
        }

        private void ValidateIsOriginalToVariant()
        {
            const string validationError = null;
            SetValidationError(nameof(IsOriginalToVariant), validationError);
        }

        private void ValidateIsVariantToOriginal()
        {
            const string validationError = null;
            SetValidationError(nameof(IsVariantToOriginal), validationError);
        }
        private bool _isTemplateToProject;

        public bool IsTemplateToProject
        {
            get
            {
                return _isTemplateToProject;
            }
            set
            {
                if (_isTemplateToProject == value) return;
                _isTemplateToProject = value;
                Validate();
                FirePropertyChanged(nameof(IsTemplateToProject));
            }
        }

        /// <summary>
        /// Keyed by a literal equal to nameof(IsTemplateToProject).
        /// </summary>
        private void ValidateIsTemplateToProject()
        {
            const string validationError = null;
            SetValidationError("IsTemplateToProject", validationError);
        }

    }
}
