namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Auto generated view model. DO NOT CHANGE!
    /// </summary>
    public partial class ValueStreamUserDialogAvailableUserViewModel
    {
        public EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }
            set
            {
                EntityId oldValue = _databaseUserId;
                _databaseUserId = value;
                Validate();
                if (oldValue == null && value != null || oldValue != null && !oldValue.EqualsIgnoreVersion(value))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
            }
        }

        public Dictionary<Int64, Int64> MaxRemainingAvailableWorkingTimesByUserCalendarId
        {
            get
            {
                return _maxRemainingAvailableWorkingTimesByUserCalendarId;
            }
            set
            {
                 if(_maxRemainingAvailableWorkingTimesByUserCalendarId != value)
                {
                    Dictionary<Int64, Int64> oldValue = _maxRemainingAvailableWorkingTimesByUserCalendarId;
                    _maxRemainingAvailableWorkingTimesByUserCalendarId = value;
                    Validate();
                    FirePropertyChanged("MaxRemainingAvailableWorkingTimesByUserCalendarId");
                }
            }
        }

        public bool IsPortfolioProjectUser
        {
            get
            {
                return _isPortfolioProjectUser;
            }
            set
            {
                 if(_isPortfolioProjectUser != value)
                {
                    bool oldValue = _isPortfolioProjectUser;
                    _isPortfolioProjectUser = value;
                    Validate();
                    FirePropertyChanged("IsPortfolioProjectUser");
                }
            }
        }
    }
}
