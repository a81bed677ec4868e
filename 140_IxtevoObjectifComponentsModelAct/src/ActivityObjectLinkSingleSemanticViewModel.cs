/*
 * Mirrors one link between a source and a target activity element, stored in an
 * ActivityObjectLinkSingleSemanticViewData: its name, note, query-only flag, the two element ids
 * with their display names, and a stereotype id and name. CopyFromViewData loads every field.
 * CopyToViewData writes back only the name, note, query flag and the two element ids, so the names
 * and the stereotype arrive from the data and are only shown. The three EntityId properties raise
 * a change notice only when EqualsIgnoreVersion reports a change, and GetObservedEntityIds lists
 * each id that is set. None of the validation checks records an error.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels
{
    [ViewModel(typeof(ActivityObjectLinkSingleSemanticViewData))]
    public class ActivityObjectLinkSingleSemanticViewModel : ValidatingViewModel
    {
        #region Attributes

        private string _note;
        private string _targetActivityElementName;
        private string _sourceActivityElementName;
        /// <summary>
        /// The only field declared nullable; no check treats null as an error.
        /// </summary>
        private string? _name;
        private string _stereoTypeName;
        /// <summary>
        /// Ids of the two linked elements; both are also yielded by GetObservedEntityIds when set.
        /// </summary>
        private EntityId _targetActivityElementId;
        private EntityId _sourceActivityElementId;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        #endregion
        #region Constructors

        public ActivityObjectLinkSingleSemanticViewModel()
        {
        }

        #endregion
        #region Properties

        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (_note != value)
                {
                    var oldValue = _note;

                    _note = value;

                    Validate();

                    FirePropertyChanged(nameof(Note));
                }
            }
        }

        /// <summary>
        /// Setter is internal and skips Validate; filled by CopyFromViewData and not written back
        /// by CopyToViewData.
        /// </summary>
        public string TargetActivityElementName
        {
            get
            {
                return _targetActivityElementName;
            }
            internal set
            {
                if (_targetActivityElementName != value)
                {
                    _targetActivityElementName = value;

                    FirePropertyChanged(nameof(TargetActivityElementName));
                }
            }
        }

        public string SourceActivityElementName
        {
            get
            {
                return _sourceActivityElementName;
            }
            internal set
            {
                if (_sourceActivityElementName != value)
                {
                    _sourceActivityElementName = value;

                    FirePropertyChanged(nameof(SourceActivityElementName));
                }
            }
        }

        public string? Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    var oldValue = _name;

                    _name = value;

                    Validate();

                    FirePropertyChanged(nameof(Name));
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

                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }

        /// <summary>
        /// Unlike the string setters, this one assigns and validates on every call, even when given
        /// the id it already holds.
        /// </summary>
        public EntityId TargetActivityElementId
        {
            get
            {
                return _targetActivityElementId;
            }
            set
            {
                var oldValue = _targetActivityElementId;

                _targetActivityElementId = value;

                Validate();

                // The notice fires when the id goes from null to a value, or when an old id exists
                // and EqualsIgnoreVersion reports the new one as different. Example: null to an id
                // fires; null to null stays silent; an id replaced by one that EqualsIgnoreVersion
                // reports equal stays silent.
                if ((oldValue == null && _targetActivityElementId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_targetActivityElementId)))
                {
                    FirePropertyChanged(nameof(TargetActivityElementId));
                }
            }
        }

        public EntityId SourceActivityElementId
        {
            get
            {
                return _sourceActivityElementId;
            }
            set
            {
                var oldValue = _sourceActivityElementId;

                _sourceActivityElementId = value;

                Validate();

                // Same notice rule as TargetActivityElementId.
                if ((oldValue == null && _sourceActivityElementId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_sourceActivityElementId)))
                {
                    FirePropertyChanged(nameof(SourceActivityElementId));
                }
            }
        }

        public EntityId StereoTypeId
        {
            get
            {
                return _stereoTypeId;
            }
            // Internal like the names, and unlike the other two id setters it does not call
            // Validate; the notice follows the same EqualsIgnoreVersion rule.
            internal set
            {
                var oldValue = _stereoTypeId;

                _stereoTypeId = value;

                if ((oldValue == null && _stereoTypeId != null)
                        || (oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Nine checks, one per property, each passing null to SetValidationError, so no property
        /// gets an error from this pass.
        /// </summary>
        protected override void Validate()
        {
            ValidateNote();
            ValidateTargetActivityElementName();
            ValidateSourceActivityElementName();
            ValidateName();
            ValidateStereoTypeName();
            ValidateTargetActivityElementId();
            ValidateSourceActivityElementId();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }


        private void ValidateNote()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(Note), validationError);
        }

        private void ValidateTargetActivityElementName()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(TargetActivityElementName), validationError);
        }

        private void ValidateSourceActivityElementName()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(SourceActivityElementName), validationError);
        }

        private void ValidateName()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateStereoTypeName()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateTargetActivityElementId()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(TargetActivityElementId), validationError);
        }

        private void ValidateSourceActivityElementId()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(SourceActivityElementId), validationError);
        }

        private void ValidateStereoTypeId()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(StereoTypeId), validationError);
        }

        /// <summary>
        /// Goes through the setters, so each change is announced. The two id setters call Validate
        /// unconditionally, so a load runs it at least twice; Name, IsQueryOnly and Note add one
        /// run each when they change, for at most five. The stereotype and the element names never
        /// trigger it.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var typedViewData = (ActivityObjectLinkSingleSemanticViewData)viewData;

            Name = typedViewData.Name;
            StereoTypeId = typedViewData.StereoTypeId;
            StereoTypeName = typedViewData.StereoTypeName;
            TargetActivityElementId = typedViewData.TargetActivityElementId;
            TargetActivityElementName = typedViewData.TargetActivityElementName;
            SourceActivityElementId = typedViewData.SourceActivityElementId;
            SourceActivityElementName = typedViewData.SourceActivityElementName;
            IsQueryOnly = typedViewData.IsQueryOnly;

            Note = typedViewData.Note;
        }

        /// <summary>
        /// StereoTypeId, StereoTypeName and the two element names are not written, so the view data
        /// keeps whatever values it held for them.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var typedViewData = (ActivityObjectLinkSingleSemanticViewData)viewData;

            typedViewData.Name = Name;
            typedViewData.TargetActivityElementId = TargetActivityElementId;
            typedViewData.SourceActivityElementId = SourceActivityElementId;

            typedViewData.Note = Note;
            typedViewData.IsQueryOnly = IsQueryOnly;
        }

        /// <summary>
        /// Yields up to four ids in a fixed order, skipping nulls. Example: with EntityId and
        /// TargetActivityElementId set and the other two null, it yields those two, own id first.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (TargetActivityElementId != null)
            {
                yield return TargetActivityElementId;
            }

            if (SourceActivityElementId != null)
            {
                yield return SourceActivityElementId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }


        #endregion
        /// <summary>
        /// Passes null, so IsQueryOnly never gets an error.
        /// </summary>
        private void ValidateIsQueryOnly()
        {
                string validationError = null;
     
        

            
     
        

            SetValidationError(nameof(IsQueryOnly), validationError);
        }

        public bool IsQueryOnly
        {
            get
            {
                return _isQueryOnly;
            }
            set
            {
                // Public and validating, unlike the internal setters above; an equal value does
                // nothing.
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;

                    _isQueryOnly = value;

                    Validate();

                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
    }
}
