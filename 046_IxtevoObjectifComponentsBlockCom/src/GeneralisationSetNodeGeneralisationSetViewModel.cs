/*
 * Carries the editable properties of a generalisation set shown on a node: its name, its coverage
 * and overlap flags, its stereotype and a query-only flag. These are synced with
 * GeneralisationSetNodeGeneralisationSetViewData. CopyFromViewData assigns through the setters, so
 * each changed value is validated and then announced. CopyToViewData writes back all of them
 * except the internally set stereotype name. GetObservedEntityIds tells the framework which
 * entities this view model follows.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(GeneralisationSetNodeGeneralisationSetViewData))]
    [ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
    public class GeneralisationSetNodeGeneralisationSetViewModel : ValidatingViewModel
    {
        private bool _isCoverageComplete;
        private bool _isOverlapping;
        private string _name;
        private string _stereoTypeName;
        private EntityId _stereoTypeId;
        private bool _isQueryOnly;
        
        public GeneralisationSetNodeGeneralisationSetViewModel() { }
        
        public bool IsCoverageComplete
        {
            get => _isCoverageComplete;
            set
            {
                // Only a change from the stored flag validates and raises PropertyChanged. Setting
                // the same value again is silent.
                if (_isCoverageComplete != value)
                {
                    var oldValue = _isCoverageComplete;
                    _isCoverageComplete = value;
                    Validate();
                    FirePropertyChanged(nameof(IsCoverageComplete));
                }
            }
        }
        
        public bool IsOverlapping
        {
            get => _isOverlapping;
            set
            {
                if (_isOverlapping != value)
                {
                    var oldValue = _isOverlapping;
                    _isOverlapping = value;
                    Validate();
                    FirePropertyChanged(nameof(IsOverlapping));
                }
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                // Ordinal comparison, so changing only the letter case counts as a change and
                // notifies.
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
            get => _stereoTypeName;
            // Internal setter. It notifies on change but does not call Validate.
            internal set
            {
                if (_stereoTypeName != value)
                {
                    _stereoTypeName = value;
                    FirePropertyChanged(nameof(StereoTypeName));
                }
            }
        }
        
        public EntityId StereoTypeId
        {
            get => _stereoTypeId;
            // Always stores the id and validates. It notifies only when the id differs apart from
            // its version, so a version-only change stays silent.
            set
            {
                var oldValue = _stereoTypeId;
                _stereoTypeId = value;
                Validate();
                if (oldValue == null && _stereoTypeId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_stereoTypeId))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }
        
        /// <summary>
        /// Runs all six checks. Each one sets a null error for its property, so a call clears the
        /// errors on all of them.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsCoverageComplete();
            ValidateIsOverlapping();
            ValidateName();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateIsQueryOnly();
        }

        private void ValidateIsCoverageComplete()
        {
            const string validationError = null;
            SetValidationError(nameof(IsCoverageComplete), validationError);
        }
        
        private void ValidateIsOverlapping()
        {
            const string validationError = null;
            SetValidationError(nameof(IsOverlapping), validationError);
        }
        
        private void ValidateName()
        {
            const string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }
        
        private void ValidateStereoTypeName()
        {
            const string validationError = null;
            SetValidationError(nameof(StereoTypeName), validationError);
        }

        private void ValidateStereoTypeId()
        {
            const string validationError = null;
            SetValidationError(nameof(StereoTypeId), validationError);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationSetNodeGeneralisationSetViewData)viewData;
            IsCoverageComplete = viewDataTyped.IsCoverageComplete;
            IsOverlapping = viewDataTyped.IsOverlapping;
            Name = viewDataTyped.Name;
            StereoTypeName = viewDataTyped.StereoTypeName;
            StereoTypeId = viewDataTyped.StereoTypeId;
            // Assigned last, through its setter, so it validates and notifies like the other
            // flags.
            IsQueryOnly = viewDataTyped.IsQueryOnly;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var viewDataTyped = (GeneralisationSetNodeGeneralisationSetViewData)viewData;
            viewDataTyped.IsCoverageComplete = IsCoverageComplete;
            viewDataTyped.IsOverlapping = IsOverlapping;
            viewDataTyped.Name = Name;
            viewDataTyped.StereoTypeId = StereoTypeId;
            viewDataTyped.IsQueryOnly = IsQueryOnly;
        }
        
        /// <summary>
        /// A lazy iterator yielding this set's id and then the stereotype id, skipping whichever is
        /// null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (StereoTypeId != null)
            {
                yield return StereoTypeId;
            }
        }

        public bool IsQueryOnly
        {
            get => _isQueryOnly;
            set
            {
                if (_isQueryOnly != value)
                {
                    var oldValue = _isQueryOnly;
                    _isQueryOnly = value;
                    Validate();
                    FirePropertyChanged(nameof(IsQueryOnly));
                }
            }
        }
        
        private void ValidateIsQueryOnly()
        {
            const string validationError = null;
            SetValidationError(nameof(IsQueryOnly), validationError);
        }
    }
}
