/*
 * Holds two flags, a requirements-expanded flag and a text of recently satisfied requirements, and
 * keeps all four in step with CompareDirectorySettingsViewData. CopyFromViewData loads each value
 * through its public setter, so only values that differ cause revalidation and a change
 * notification, and CopyToViewData writes all four back. Every setter reruns Validate over all
 * four properties before it raises PropertyChanged. The ids reported for observation are at most
 * this model's own EntityId.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The attribute pairs this model with CompareDirectorySettingsViewData, which is the type both
    /// Copy methods cast their argument to.
    /// </summary>
    [ViewModel(typeof(CompareDirectorySettingsViewData))]
    public class CompareDirectorySettingsViewModel : ValidatingViewModel
    {
        #region Properties

        private bool _allColumnsVisible;
        private bool _isFilteringUnchangedProducts;
        private bool _isRequirementsExpanded;
        private string _recentlySatisfiedRequirements;

        public bool AllColumnsVisible
        {
            get
            {
                return _allColumnsVisible;
            }
            set
            {
                // An equal value returns early, so assigning the same flag again neither
                // revalidates nor notifies.
                if (_allColumnsVisible != value)
                {
                    var oldValue = _allColumnsVisible;
                    _allColumnsVisible = value;
                    // Validate runs before the notification, so handlers reacting to the change
                    // see validation state that already reflects the new value.
                    Validate();
                    FirePropertyChanged("AllColumnsVisible");
                }
            }
        }

        public bool IsFilteringUnchangedProducts
        {
            get
            {
                return _isFilteringUnchangedProducts;
            }
            set
            {
                if (_isFilteringUnchangedProducts != value)
                {
                    var oldValue = _isFilteringUnchangedProducts;
                    _isFilteringUnchangedProducts = value;
                    Validate();
                    FirePropertyChanged("IsFilteringUnchangedProducts");
                }
            }
        }

        #endregion


        #region Internal construction

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareDirectorySettingsViewModel"/> class.
        /// </summary>
        public CompareDirectorySettingsViewModel()
        {
        }

        #endregion


        #region ViewModel overrides

        /// <summary>
        /// Any single property change rechecks all four properties. Each check below passes a null
        /// message, so none of them sets an error of its own.
        /// </summary>
        protected override void Validate()
        {
            ValidateAllColumnsVisible();
            ValidateIsFilteringUnchangedProducts();
            ValidateIsRequirementsExpanded();
            ValidateRecentlySatisfiedRequirements();
        }

        private void ValidateAllColumnsVisible()
        {
            string errorMessage = null;
            SetValidationError("AllColumnsVisible", errorMessage);
        }

        private void ValidateIsFilteringUnchangedProducts()
        {
            string errorMessage = null;
            SetValidationError("IsFilteringUnchangedProducts", errorMessage);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws InvalidCastException if the view data is of another type.
            var data = (CompareDirectorySettingsViewData)viewData;
            // The values are assigned through the properties rather than the fields, so each
            // differing value triggers Validate and PropertyChanged. For example, loading true
            // while AllColumnsVisible is false fires one notification, while loading false fires
            // none.
            AllColumnsVisible = data.AllColumnsVisible;
            IsFilteringUnchangedProducts = data.IsFilteringUnchangedProducts;
            IsRequirementsExpanded = data.IsRequirementsExpanded;
            RecentlySatisfiedRequirements = data.RecentlySatisfiedRequirements;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CompareDirectorySettingsViewData)viewData;
            data.AllColumnsVisible = AllColumnsVisible;
            data.IsFilteringUnchangedProducts = IsFilteringUnchangedProducts;
            data.IsRequirementsExpanded = IsRequirementsExpanded;
            data.RecentlySatisfiedRequirements = RecentlySatisfiedRequirements;
        }

        /// <summary>
        /// This yields an empty sequence while EntityId is null and otherwise yields that one id.
        /// </summary>
        protected override IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        public bool IsRequirementsExpanded
        {
            get
            {
                return _isRequirementsExpanded;
            }
            set
            {
                if (_isRequirementsExpanded != value)
                {
                    var oldValue = _isRequirementsExpanded;
                    _isRequirementsExpanded = value;
                    Validate();
                    FirePropertyChanged("IsRequirementsExpanded");
                }
            }
        }

        private void ValidateIsRequirementsExpanded()
        {
            string errorMessage = null;
            SetValidationError("IsRequirementsExpanded", errorMessage);
        }
        public string RecentlySatisfiedRequirements
        {
            get
            {
                return _recentlySatisfiedRequirements;
            }
            set
            {
                // String != compares contents, so a new string with the same text counts as
                // unchanged and fires nothing.
                if (_recentlySatisfiedRequirements != value)
                {
                    var oldValue = _recentlySatisfiedRequirements;
                    _recentlySatisfiedRequirements = value;
                    Validate();
                    FirePropertyChanged("RecentlySatisfiedRequirements");
                }
            }
        }

        private void ValidateRecentlySatisfiedRequirements()
        {
            string errorMessage = null;
            SetValidationError("RecentlySatisfiedRequirements", errorMessage);
        }

        #endregion
    }
}
