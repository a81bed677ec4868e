/*
 * Mirrors the three string fields of a QueryRelationshipInformationItemData (ContextCollection,
 * NavigationProperty and HasStereoType) as bindable properties. CopyFromViewData routes each value
 * through its setter. A changed value reruns Validate over all three fields and then raises its
 * notification. CopyToViewData writes all three back as they are, and only the item's own EntityId
 * is observed.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// View model for query relationship info.
    /// </summary>
    [ViewModel(typeof(QueryRelationshipInformationItemData))]
    public class QueryRelationshipInformationItemModel : ValidatingViewModel
    {
        public QueryRelationshipInformationItemModel()
        {
        }

        #region External Interface

        private string _contextCollection;
        public string ContextCollection
        {
            get { return _contextCollection; }
            set
            {
                // Same-value assignments, including null over null, return without validating or
                // notifying. The same pattern holds for all three properties.
                if (_contextCollection != value)
                {
                    string oldValue = _contextCollection;
                    _contextCollection = value;
                    Validate();
                    FirePropertyChanged("ContextCollection");
                }
            }
        }

        private string _navigationProperty;
        public string NavigationProperty
        {
            get { return _navigationProperty; }
            set
            {
                if (_navigationProperty != value)
                {
                    string oldValue = _navigationProperty;
                    _navigationProperty = value;
                    Validate();
                    FirePropertyChanged("NavigationProperty");
                }
            }
        }

        private string _hasStereoType;
        public string HasStereoType
        {
            get { return _hasStereoType; }
            set
            {
                if (_hasStereoType != value)
                {
                    string oldValue = _hasStereoType;
                    _hasStereoType = value;
                    Validate();
                    FirePropertyChanged("HasStereoType");
                }
            }
        }

        #endregion

        #region Validation

        /// <summary>
        /// Checks run in property declaration order, and each passes null as the error for its own
        /// property name.
        /// </summary>
        protected override void Validate()
        {
            ValidateContextCollection();
            ValidateNavigationProperty();
            ValidateHasStereoType();
        }

        private void ValidateContextCollection()
        {
            string validationError = null;            
            SetValidationError("ContextCollection", validationError);
        }

        private void ValidateNavigationProperty()
        {
            string validationError = null;            
            SetValidationError("NavigationProperty", validationError);
        }

        private void ValidateHasStereoType()
        {
            string validationError = null;            
            SetValidationError("HasStereoType", validationError);            
        }

        #endregion

        #region ViewData handling

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Hard cast: a view data of another type throws InvalidCastException before any
            // property is touched.
            QueryRelationshipInformationItemData vvm = (QueryRelationshipInformationItemData)viewData;
            ContextCollection = vvm.ContextCollection;
            NavigationProperty = vvm.NavigationProperty;
            HasStereoType = vvm.HasStereoType;
        }

        /// <summary>
        /// Yields the item's own id only when it is set; otherwise the sequence is empty.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            QueryRelationshipInformationItemData qriid = (QueryRelationshipInformationItemData)viewData;
            qriid.ContextCollection = ContextCollection;
            qriid.NavigationProperty = NavigationProperty;
            qriid.HasStereoType = HasStereoType;
        }

        #endregion
    }
}
