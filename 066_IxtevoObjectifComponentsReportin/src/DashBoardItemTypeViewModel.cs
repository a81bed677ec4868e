/*
 * Presents one dashboard item type: its raw name with a localized display form, the detailed types
 * it offers, the default among them, and whether it has extended configuration. Values arrive from
 * DashBoardItemTypeViewData through CopyFromViewData and are written back by CopyToViewData. Every
 * setter stores a changed value, reruns all four per-property validations, and then raises its
 * notification. Each validation passes only a null message. GetObservedEntityIds reports only this
 * model's own EntityId, and only when it is set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof(DashBoardItemTypeViewData))]
    public class DashBoardItemTypeViewModel : ValidatingViewModel
    {
        #region Properties

        private string _name;
        /// <summary>
        /// Computed on every read from the stored name, so it has no field of its own and relies on
        /// the Name setter to announce its change.
        /// </summary>
        public string LocalizedName
        {
            get { return LocalizationService.Localize(_name); }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    var oldNameValue = _name;
                    _name = value;
                    // LocalizedName is announced first because it derives from _name, which has
                    // just changed. The Name notification follows validation.
                    FirePropertyChanged(nameof(LocalizedName));
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private List<DashBoardItemDetailedType> _availableDetailedTypes;
        public List<DashBoardItemDetailedType> AvailableDetailedTypes
        {
            get { return _availableDetailedTypes; }
            set
            {
                // Comparison is by list reference. Assigning a different list with the same
                // contents still fires, while adding to or removing from the current list raises
                // nothing here.
                if (_availableDetailedTypes != value)
                {
                    var originalValue = _availableDetailedTypes;
                    _availableDetailedTypes = value;
                    Validate();
                    FirePropertyChanged(nameof(AvailableDetailedTypes));
                }
            }
        }

        private DashBoardItemDetailedType _defaultDetailedType;
        public DashBoardItemDetailedType DefaultDetailedType
        {
            get { return _defaultDetailedType; }
            set
            {
                if (_defaultDetailedType != value)
                {
                    var originalValue = _defaultDetailedType;
                    _defaultDetailedType = value;
                    Validate();
                    FirePropertyChanged(nameof(DefaultDetailedType));
                }
            }
        }

        private bool _hasExtendedConfiguration;
        public bool HasExtendedConfiguration
        {
            get { return _hasExtendedConfiguration; }
            set
            {
                if (_hasExtendedConfiguration != value)
                {
                    var originalValue = _hasExtendedConfiguration;
                    _hasExtendedConfiguration = value;
                    Validate();
                    FirePropertyChanged(nameof(HasExtendedConfiguration));
                }
            }
        }
        #endregion

        protected override void Validate()
        {
            ValidateName();
            ValidateAvailableDetailedTypes();
            // The validations run in a fixed order, and each one records a null message under its
            // property's name.
            ValidateDefaultDetailedType();
            ValidateHasExtendedConfiguration();
        }

        private void ValidateName()
        {
            string validationMessage = null;
            SetValidationError(nameof (Name), validationMessage);
        }

        private void ValidateAvailableDetailedTypes()
        {
            string validationMessage = null;
            SetValidationError(nameof (AvailableDetailedTypes), validationMessage);
        }

        private void ValidateDefaultDetailedType()
        {
            string validationMessage = null;
            SetValidationError(nameof (DefaultDetailedType), validationMessage);
        }

        private void ValidateHasExtendedConfiguration()
        {
            string validationMessage = null;
            SetValidationError(nameof (HasExtendedConfiguration), validationMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (DashBoardItemTypeViewData)viewData;
            Name = data.Name;
            // The list reference from the view data is taken as is, so this model and the data
            // share one list instance.
            AvailableDetailedTypes = data.AvailableDetailedTypes;
            DefaultDetailedType = data.DefaultDetailedType;
            HasExtendedConfiguration = data.HasExtendedConfiguration;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (DashBoardItemTypeViewData)viewData;
            data.Name = Name;
            // Hands back the same list reference, not a copy, so later edits to the list are
            // visible through both objects.
            data.AvailableDetailedTypes = AvailableDetailedTypes;
            data.DefaultDetailedType = DefaultDetailedType;
            data.HasExtendedConfiguration = HasExtendedConfiguration;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null) yield return EntityId;
        }
    }
}
