/*
 * Represents one user assigned to a cost center as a validating view model holding a user id and a
 * display name. Values arrive through CopyFromViewData, and each setter reruns validation before
 * it raises a change notification. CopyToViewData writes back only the user id. The entry reports
 * both its own id and the user's id as the entities it observes.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    [ViewModel(typeof(CostCenterUserEntryViewData))]
    public class CostCenterUserEntryViewModel : ValidatingViewModel
    {
        #region properties

        private EntityId _userId;
        
        private string _databaseUserFullName;

        public EntityId UserId
        {
            get { return _userId; }
            set
            {
                EntityId oldValue = _userId;
                _userId = value;
                Validate();

                // The notification fires when the id goes from null to set, or when the old and
                // new ids differ under EqualsIgnoreVersion. Swapping in an id that differs only in
                // version therefore stores the new value without notifying.
                if ((oldValue == null && _userId != null) || (oldValue != null && !(oldValue.EqualsIgnoreVersion(_userId)))) FirePropertyChanged("UserId");
            }
        }

        public string DatabaseUserFullName
        {
            get { return _databaseUserFullName; }
            set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    Validate();
                    FirePropertyChanged("DatabaseUserFullName");
                }
            }
        }

        #endregion

        #region constructors

        public CostCenterUserEntryViewModel()
            : base()
        {
        }
      
        #endregion

        #region validation

        /// <summary>
        /// Both validators always clear their property's error, so an entry never carries a
        /// validation error of its own.
        /// </summary>
        protected override void Validate()
        {
            this.ValidateUserId();
            this.ValidateDatabaseUserFullName();
        }

        private void ValidateUserId()
        {
            string ValidationError = null;
            SetValidationError("UserId", ValidationError);
        }

        private void ValidateDatabaseUserFullName()
        {
            string ValidationError = null;
            SetValidationError("DatabaseUserFullName", ValidationError);
        }

        #endregion

        #region viewdata management

        protected override void CopyFromViewData(ViewData viewData)
        {
            CostCenterUserEntryViewData data = (CostCenterUserEntryViewData)viewData;
            this.UserId = data.UserId;
            this.DatabaseUserFullName = data.DatabaseUserFullName;
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            CostCenterUserEntryViewData data = (CostCenterUserEntryViewData)viewData;
            data.UserId = this.UserId;
        }

        /// <summary>
        /// The entry's own id and the referenced user's id are each yielded only when not null. An
        /// entry without a UserId observes just itself, and one without either yields nothing.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (this.EntityId != null)
            {
                yield return this.EntityId;
            }

            if (this.UserId != null)
            {
                yield return this.UserId;
            }
        }

        #endregion


    }
}
