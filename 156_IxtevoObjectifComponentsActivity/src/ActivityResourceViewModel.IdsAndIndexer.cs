/*
 * Exposes the resource pool id, the database user id, the extra-values dictionary, and a string
 * indexer that lets bindings read and write the resource's fields by name. The indexer getter
 * checks AdditionalValues first and then falls back to the named properties. The indexer setter
 * routes known names to the typed setters, which run Validate and raise change notifications, and
 * sends any other name into the dictionary. Every setter here raises Item[], the name .NET data
 * binding uses for indexer paths, so values read through the indexer refresh whenever a backing
 * property changes.
 */
using System;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
    public partial class ActivityResourceViewModel
    {
        #region Properties

        #region ResourcePoolId

        /// <summary>Gets or sets ResourcePoolId.</summary>
        public RiaFramework.RiaViewData.EntityId ResourcePoolId
        {
            get
            {
                return _resourcePoolId;
            }

            // Validate and the Item[] notification run on every assignment, even an unchanged one.
            // The property's own notification uses the id change test, where a different version
            // of the same entity counts as unchanged.
            set
            {
                var previousResourcePoolId = _resourcePoolId;
                _resourcePoolId = value;
                Validate();
                if ((previousResourcePoolId == null && _resourcePoolId != null) || (previousResourcePoolId != null && !previousResourcePoolId.EqualsIgnoreVersion(_resourcePoolId)))
                {
                    FirePropertyChanged(nameof(ResourcePoolId));
                }

                FirePropertyChanged("Item[]");
            }
        }

        private void ValidateResourcePoolId()
        {
            String activityResourceResourcePoolIdErrorDescription = null;

            // Records this property's check result under its nameof key. Validate calls it along
            // with every other check, so it reruns after any validating setter.
            SetValidationError(nameof(ResourcePoolId), activityResourceResourcePoolIdErrorDescription);
        }

        #endregion

        #region AdditionalValues

        /// <summary>Gets AdditionalValues.</summary>
        public System.Collections.Generic.Dictionary<string, Object> AdditionalValues
        {
            get
            {
                return _additionalValues;
            }

            // Change is judged by reference. A different dictionary with the same entries counts
            // as a change, while editing the current dictionary in place raises nothing through
            // this setter.
            private set
            {
                if (!Object.ReferenceEquals(_additionalValues, value))
                {
                    var previousAdditionalValues = _additionalValues;
                    _additionalValues = value;
                    Validate();
                    FirePropertyChanged(nameof(AdditionalValues));
                    FirePropertyChanged("Item[]");
                }
            }
        }

        private void ValidateAdditionalValues()
        {
            String activityResourceAdditionalValuesErrorDescription = null;

            SetValidationError(nameof(AdditionalValues), activityResourceAdditionalValuesErrorDescription);
        }

        #endregion
        #region GetByIndex

        /// <summary>Gets by index.</summary>
        /// <param name="index">Index.</param>
        public Object this[string index]
        {
            get
            {
                // Dictionary entries take precedence. For example, if AdditionalValues holds the
                // key PlannedWorkingTime, that entry is returned instead of the property. When the
                // dictionary is null, the named properties are checked directly.
                if((_additionalValues != null) && (_additionalValues.ContainsKey(index)))
                {
                    return _additionalValues[index];
                }

                if(index == "PlannedWorkingTimeUnit")
                {
                    return PlannedWorkingTimeUnit;
                }

                if(index == "PlannedWorkingTime")
                {
                    return PlannedWorkingTime;
                }

                if(index == "ProjectGroupId")
                {
                    return ProjectGroupId;
                }

                if(index == "ProjectGroupName")
                {
                    return ProjectGroupName;
                }

                if(index == "ResourcePoolName")
                {
                    return ResourcePoolName;
                }

                if(index == "ResourcePoolId")
                {
                    return ResourcePoolId;
                }

                if(index == "ResourceRequestDateFrom")
                {
                    return ResourceRequestDateFrom;
                }

                if(index == "ResourceRequestDateTo")
                {
                    return ResourceRequestDateTo;
                }

                if(index == "ResourceRequestId")
                {
                    return ResourceRequestId;
                }

                if(index == "DatabaseUserFullName")
                {
                    return DatabaseUserFullName;
                }

                if(index == "DatabaseUserId")
                {
                    return DatabaseUserId;
                }

                if(index == "TimeStamp")
                {
                    return TimeStamp;
                }

                // Returns null for unknown names and for ProjectUserId, which has no case here.
                return null;
            }

            set
            {
                // Each cast unboxes or converts value to the property type. A wrong type throws
                // InvalidCastException. Null for PlannedWorkingTimeUnit or PlannedWorkingTime
                // throws NullReferenceException, because both are value types.
                if(index == "PlannedWorkingTimeUnit")
                {
                    PlannedWorkingTimeUnit = (EntityComponent.EntityEnums.TimeUnit)value;
                    return;
                }

                if(index == "PlannedWorkingTime")
                {
                    PlannedWorkingTime = (long)value;
                    return;
                }

                if(index == "ProjectGroupId")
                {
                    ProjectGroupId = (RiaFramework.RiaViewData.EntityId)value;
                    return;
                }

                if(index == "ProjectGroupName")
                {
                    ProjectGroupName = (string)value;
                    return;
                }

                if(index == "ResourcePoolName")
                {
                    ResourcePoolName = (string)value;
                    return;
                }

                if(index == "ResourcePoolId")
                {
                    ResourcePoolId = (RiaFramework.RiaViewData.EntityId)value;
                    return;
                }

                if(index == "ResourceRequestDateFrom")
                {
                    ResourceRequestDateFrom = (DateTime?)value;
                    return;
                }

                if(index == "ResourceRequestDateTo")
                {
                    ResourceRequestDateTo = (DateTime?)value;
                    return;
                }

                if(index == "ResourceRequestId")
                {
                    ResourceRequestId = (RiaFramework.RiaViewData.EntityId)value;
                    return;
                }

                if(index == "DatabaseUserFullName")
                {
                    DatabaseUserFullName = (string)value;
                    return;
                }

                if(index == "DatabaseUserId")
                {
                    DatabaseUserId = (RiaFramework.RiaViewData.EntityId)value;
                    return;
                }

                // Any other name is added to or replaced in the dictionary. This includes
                // TimeStamp, which has a getter case but no setter case. Since the getter checks
                // the dictionary first, a later read of TimeStamp then returns this entry. If
                // AdditionalValues is null, this throws NullReferenceException.
                _additionalValues[index] = value;
                FirePropertyChanged("Item[]");
            }
        }

        #endregion

        #region DatabaseUserId

        /// <summary>Gets or sets DatabaseUserId.</summary>
        public RiaFramework.RiaViewData.EntityId DatabaseUserId
        {
            get
            {
                return _databaseUserId;
            }

            // Follows the ResourcePoolId pattern: Validate and Item[] run on every assignment, and
            // the own notification fires only when the entity changes.
            set
            {
                var previousDatabaseUserId = _databaseUserId;
                _databaseUserId = value;
                Validate();
                if ((previousDatabaseUserId == null && _databaseUserId != null) || (previousDatabaseUserId != null && !previousDatabaseUserId.EqualsIgnoreVersion(_databaseUserId)))
                {
                    FirePropertyChanged(nameof(DatabaseUserId));
                }

                FirePropertyChanged("Item[]");
            }
        }

        private void ValidateDatabaseUserId()
        {
            String activityResourceDatabaseUserIdErrorDescription = null;

            SetValidationError(nameof(DatabaseUserId), activityResourceDatabaseUserIdErrorDescription);
        }

        #endregion

        #endregion
    }
}
