/*
 * Holds read-only display values for one row: a working time, a user full name, a user id, a
 * timestamp and an optional dictionary of extra values. All setters are internal or private and
 * are fed by CopyFromViewData. Every setter also raises "Item[]". Bindings that go through the
 * string indexer therefore refresh whenever any value changes. The indexer resolves a key first
 * against the extra values and then against the named properties.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

using System;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
    [ViewModel(typeof(RequirementsWithHistoryAssociatedProjectUserViewData))]
    public class RequirementsWithHistoryAssociatedProjectUserViewModel : ViewModel
    {

        private long _workingTime;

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
                    // "Item[]" is the property name data binding uses for indexer changes, so
                    // indexer-based bindings re-read their values.
                    FirePropertyChanged(nameof(WorkingTime));
                    FirePropertyChanged(@"Item[]");
                }
            }
        }

        private string _databaseUserFullName;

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
                    FirePropertyChanged(nameof(DatabaseUserFullName));
                    FirePropertyChanged(@"Item[]");
                }
            }
        }

        private EntityId _databaseUserId;

        public EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }
            internal set
            {
                // Unlike the other setters, this one raises "Item[]" on every assignment.
                // DatabaseUserId itself is announced only for null to non-null, or when
                // EqualsIgnoreVersion reports a difference.
                var oldValue = _databaseUserId;
                _databaseUserId = value;
                if ((oldValue == null && _databaseUserId != null) ||
                    (oldValue != null && !oldValue.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }
                FirePropertyChanged(@"Item[]");
            }
        }

        private Dictionary<string, object> _additionalValues;

        public Dictionary<string, object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }
            private set
            {
                // Compared by reference, so assigning a different dictionary notifies even if its
                // contents match. Changes made inside the current dictionary raise nothing here.
                if (!ReferenceEquals(_additionalValues, value))
                {
                    _additionalValues = value;
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged(@"Item[]");
                }
            }
        }

        public object this[string index]
        {
            get
            {
                // Dictionary entries take precedence over the named properties. For example, with
                // {"WorkingTime": 5} and _workingTime 8, this["WorkingTime"] returns 5.
                if (_additionalValues != null && _additionalValues.ContainsKey(index))
                {
                    return _additionalValues[index];
                }
                else
                {
                    // Used only when the key is not in the dictionary, or when there is no
                    // dictionary. Any unrecognised key falls through and returns null.
                    switch (index)
                    {
                        case nameof(WorkingTime): return WorkingTime;
                        case nameof(DatabaseUserFullName): return DatabaseUserFullName;
                        case nameof(DatabaseUserId): return DatabaseUserId;
                        case nameof(TimeStamp): return TimeStamp;
                    }
                }

                return null;
            }
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            // The cast throws if the data has another type. The dictionary reference is taken as
            // is and is not copied here.
            var dbInfo = (RequirementsWithHistoryAssociatedProjectUserViewData)viewData;
            WorkingTime = dbInfo.WorkingTime;
            DatabaseUserFullName = dbInfo.DatabaseUserFullName;
            DatabaseUserId = dbInfo.DatabaseUserId;
            TimeStamp = dbInfo.TimeStamp;
            AdditionalValues = dbInfo.AdditionalValues;
        }


        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the own id and then the user id, skipping whichever is null.
            if (EntityId != null)
                yield return EntityId;

            if (DatabaseUserId != null)
                yield return DatabaseUserId;

        }

        public RequirementsWithHistoryAssociatedProjectUserViewModel()
        {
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
                // Setting TimeStamp also refreshes indexer bindings, since the indexer answers the
                // "TimeStamp" key.
                if (_timeStamp != value)
                {
                    _timeStamp = value;
                    FirePropertyChanged(nameof(TimeStamp));
                    FirePropertyChanged(@"Item[]");
                }
            }
        }
    }
}
