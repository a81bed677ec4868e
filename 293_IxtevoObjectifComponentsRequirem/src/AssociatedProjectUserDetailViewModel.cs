/*
 * Presents one user's working record on a scope item for data binding: hours worked, the user's
 * full name and id, a time stamp and a dictionary of extra values. CopyFromViewData fills every
 * property from an AssociatedProjectUserDetailViewData. Each setter raises its own change
 * notification and also "Item[]", so bindings that go through the string indexer re-read their
 * values. The indexer looks in the extra values first and falls back to the named properties.
 * GetObservedEntityIds reports the model's own id and, when one is set, the user's id.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    /// <summary>
    /// Binds this view model to AssociatedProjectUserDetailViewData, which CopyFromViewData casts
    /// to and reads from.
    /// </summary>
    [ViewModel(typeof(AssociatedProjectUserDetailViewData))]

    public class AssociatedProjectUserDetailViewModel : ViewModel
    {

        private long _workingTime;

        /// <summary>
        /// The amount of effort that the user has worked on the scope item in hours.
        /// </summary>
        public long WorkingTime
        {
            get
            {
                return _workingTime;
            }
            internal set
            {
                if (_workingTime != value)
                {
                    _workingTime = value;
                    FirePropertyChanged("WorkingTime");
                    // "Item[]" is the property name that bindings use for an indexer, so a binding
                    // such as this["WorkingTime"] re-reads after WorkingTime changes.
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private string _databaseUserFullName;

        /// <summary>
        /// The full name of the user who worked.
        /// </summary>
        public string DatabaseUserFullName
        {
            get
            {
                return _databaseUserFullName;
            }
            internal set
            {
                if (_databaseUserFullName != value)
                {
                    _databaseUserFullName = value;
                    FirePropertyChanged("DatabaseUserFullName");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Stays null for a user who cannot log in, so consumers of DatabaseUserId and
        /// GetObservedEntityIds must allow null.
        /// </summary>
        private RiaViewData.EntityId _databaseUserId;

        /// <summary>
        /// The id of the database user who worked.
        /// 
        ///  It can be <c>null</c> if the user who worked is an external user who can not login to system.
        /// </summary>
        public RiaViewData.EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }
            internal set
            {
                RiaViewData.EntityId oldValue = _databaseUserId;
                _databaseUserId = value;
                // Ids are compared without their version. A new id that differs only in version
                // raises no "DatabaseUserId" event, while going from null to an id does raise one.
                if ((oldValue == null && _databaseUserId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged("DatabaseUserId");
                }
                // Unlike the other setters, this one raises "Item[]" on every assignment, even
                // when the id is unchanged.
                FirePropertyChanged("Item[]");
            }
        }

        /// <summary>
        /// Extra named values that the indexer serves ahead of the fixed properties; it may be
        /// null.
        /// </summary>
        private Dictionary<string, object> _additionalValues;

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                if (_additionalValues != value)
                {
                    _additionalValues = value;
                    FirePropertyChanged("AdditionalValues");
                    FirePropertyChanged("Item[]");
                }
            }
        }

        /// <summary>
        /// Gives string-keyed read access to the extra values and to the four named properties, so
        /// a binding can refer to any of them by name.
        /// </summary>
        public object this[string index]
        {
            get
            {
                // Extra values shadow the named properties. If AdditionalValues holds
                // "WorkingTime" mapped to 8 while the property is 5, this["WorkingTime"] returns
                // 8.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return AdditionalValues[index];
                }

                if (index == "WorkingTime")
                {
                    return WorkingTime;
                }

                if (index == "DatabaseUserFullName")
                {
                    return DatabaseUserFullName;
                }

                if (index == "DatabaseUserId")
                {
                    return DatabaseUserId;
                }

                if (index == "TimeStamp")
                {
                    return TimeStamp;
                }

                // An unknown key returns null rather than throwing. When the dictionary is set, a
                // null key makes ContainsKey throw ArgumentNullException.
                return null;
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // Throws InvalidCastException if it is given view data of another type.
            AssociatedProjectUserDetailViewData myViewData = (AssociatedProjectUserDetailViewData)viewData;
            WorkingTime = myViewData.WorkingTime;
            DatabaseUserFullName = myViewData.DatabaseUserFullName;
            DatabaseUserId = myViewData.DatabaseUserId;
            TimeStamp = myViewData.TimeStamp;
            // Stores the same dictionary instance that the view data exposes. AdditionalValues is
            // copied last, so its "Item[]" event follows all the other updates.
            AdditionalValues = myViewData.AdditionalValues;
        }

        /// <summary>
        /// Yields none, one or two ids: EntityId first, then DatabaseUserId when each one is
        /// non-null.
        /// </summary>
        protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
            if (DatabaseUserId != null)
            {
                yield return DatabaseUserId;
            }
        }
        private DateTime _timeStamp;

        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
            internal set
            {
                // DateTime values are compared by value, so assigning an equal time raises no
                // notification.
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged("TimeStamp");
                    FirePropertyChanged("Item[]");
                }
            }
        }
    }
}
