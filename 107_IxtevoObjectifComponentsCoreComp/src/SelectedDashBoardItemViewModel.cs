/*
 * Represents one selected dashboard item: its name, a Guid, a stereotype given by name, id and
 * hierarchy, and two flags, IsKPI and IsSeparator. Public setters rerun Validate across all seven
 * properties before raising a change event. The stereotype name and id have internal setters that
 * skip validation. Data loads from a SelectedDashBoardItemViewData through CopyFromViewData, but
 * only Name and Uuid are written back. GetObservedEntityIds ties the model to its own entity and
 * to its stereotype.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Generated view model for SelectedDashBoardItemViewData.
    /// </summary>
    [ViewModel(typeof(SelectedDashBoardItemViewData))]
    public class SelectedDashBoardItemViewModel : ValidatingViewModel
    {
        #region Properties
        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            // Assigning an equal name does nothing. Otherwise Validate runs first and
            // FirePropertyChanged second, so errors are current when listeners react.
            set
            {
                if (_name != value)
                {
                    var oldName = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private Guid _uuid;
        public Guid Uuid
        {
            get
            {
                return _uuid;
            }
            // Guid compares by value, so assigning an identical Guid is ignored. Guid.Empty is
            // treated like any other value.
            set
            {
                if (_uuid != value)
                {
                    var oldUuid = _uuid;
                    _uuid = value;
                    Validate();
                    FirePropertyChanged(nameof(Uuid));
                }
            }
        }

        private string _stereoTypeName;
        public string StereoTypeName
        {
            get
            {
                return _stereoTypeName;
            }
            // The setter is internal and does not call Validate. The name is set from view data
            // within the assembly and never written back.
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
            get
            {
                return _stereoTypeId;
            }
            // Unlike the public setters, this does not call Validate. The change event fires only
            // when the id names a different entity than before, ignoring version, so a new version
            // of the same stereotype raises nothing.
            internal set
            {
                var oldStereoTypeId = _stereoTypeId;
                _stereoTypeId = value;
                if (!(oldStereoTypeId == null && _stereoTypeId == null || oldStereoTypeId != null && oldStereoTypeId.EqualsIgnoreVersion(_stereoTypeId)))
                {
                    FirePropertyChanged(nameof(StereoTypeId));
                }
            }
        }

        private string _stereoTypeHierarchy;
        public string StereoTypeHierarchy
        {
            get
            {
                return _stereoTypeHierarchy;
            }
            set
            {
                if (_stereoTypeHierarchy != value)
                {
                    var oldStereoTypeHierarchy = _stereoTypeHierarchy;
                    _stereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged(nameof(StereoTypeHierarchy));
                }
            }
        }

        private bool _isKPI;
        public bool IsKPI
        {
            get
            {
                return _isKPI;
            }
            // IsKPI and IsSeparator follow the same pattern as Name, and CopyToViewData sends
            // neither of them back.
            set
            {
                if (_isKPI != value)
                {
                    var oldIsKPI = _isKPI;
                    _isKPI = value;
                    Validate();
                    FirePropertyChanged(nameof(IsKPI));
                }
            }
        }

        private bool _isSeparator;
        public bool IsSeparator
        {
            get
            {
                return _isSeparator;
            }
            set
            {
                if (_isSeparator != value)
                {
                    var oldIsSeparator = _isSeparator;
                    _isSeparator = value;
                    Validate();
                    FirePropertyChanged(nameof(IsSeparator));
                }
            }
        }

        #endregion Properties

        #region Constructors/Destructors

        public SelectedDashBoardItemViewModel() : base()
        {
        }


        #endregion Constructors/Destructors

        #region ViewModelBase logic

        /// <summary>
        /// Runs seven checks, one per property, each passing a null message to SetValidationError.
        /// ValidateIsSeparator is declared further down but runs last here.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateUuid();
            ValidateStereoTypeName();
            ValidateStereoTypeId();
            ValidateStereoTypeHierarchy();
            ValidateIsKPI();
            ValidateIsSeparator();
        }


        private void ValidateName()
        {
            string result = null;
            SetValidationError(nameof(Name), result);
        }

        private void ValidateUuid()
        {
            string result = null;
            SetValidationError(nameof(Uuid), result);
        }

        private void ValidateStereoTypeName()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeName), result);
        }

        private void ValidateStereoTypeId()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeId), result);
        }

        private void ValidateStereoTypeHierarchy()
        {
            string result = null;
            SetValidationError(nameof(StereoTypeHierarchy), result);
        }

        private void ValidateIsKPI()
        {
            string result = null;
            SetValidationError(nameof(IsKPI), result);
        }

        /// <summary>
        /// Uses the setters in order, so each changed editable value triggers a full Validate.
        /// IsSeparator is not read from the view data and keeps whatever value was set locally.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var castedViewData = (SelectedDashBoardItemViewData)viewData;
            Name = castedViewData.Name;
            Uuid = castedViewData.Uuid;
            StereoTypeName = castedViewData.StereoTypeName;
            StereoTypeId = castedViewData.StereoTypeId;
            StereoTypeHierarchy = castedViewData.StereoTypeHierarchy;
            IsKPI = castedViewData.IsKPI;
        }

        /// <summary>
        /// Only the name and Guid flow back. The stereotype fields and the two flags travel only
        /// from view data to model.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var castedViewData = (SelectedDashBoardItemViewData)viewData;
            castedViewData.Name = Name;
            castedViewData.Uuid = Uuid;
        }

        /// <summary>
        /// Yields the model's own EntityId, then StereoTypeId, each only when non-null. Loading a
        /// new StereoTypeId changes what this returns.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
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

        /// <summary>
        /// Same null-message pattern as the other checks, and called last from Validate.
        /// </summary>
        private void ValidateIsSeparator()
        {
            string result = null;
            SetValidationError(nameof(IsSeparator), result);
        }

        #endregion ViewModelBase logic
    }
}
