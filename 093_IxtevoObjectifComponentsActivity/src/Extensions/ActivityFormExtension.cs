/*
 * Adjusts the create and edit forms for Activity entities, but only when the context tag is null
 * or empty; any other tag falls through to the base extension. For create, it supplies a prefilled
 * template. The template's project and parent come from the context entity, and its start date is
 * chosen from the parent activity, a parent pattern or the current day. It also names the
 * properties the form always requests. After the form's properties are queried, the five date and
 * effort fields plus Restriction are set to notify the form on change. ReferencedActivity is made
 * read-only. The calculation fields become read-only for non-standard activity kinds, and for
 * automatically scheduled activities that already have children.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;
using IElementExtension = Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.IElementExtension;
using FormExtensionBase = Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormExtension.FormExtensionBase<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Extensions
{
    public class ActivityFormExtension : FormExtensionBase
    {
        #region Constructors

        public ActivityFormExtension()
        {
        }

        #endregion


        /// <summary>
        /// Properties always requested when creating an activity with no context tag; they match
        /// the fields set by CreateDefaultActivityTemplate.
        /// </summary>
        private static readonly IList<CoreComponent.CoreServices.FormExtension.RequestedProperty> DefaultRequestedPropertiesForCreate
            = new List<CoreComponent.CoreServices.FormExtension.RequestedProperty>
            {
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.StartDate)),
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.EndDate)),
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.RestrictionDate)),
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.Restriction)),
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.Duration)),
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.Workload)),
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.SchedulingKind))
            };

        /// <summary>
        /// On edit, only SchedulingKind is always requested.
        /// </summary>
        private static readonly IList<CoreComponent.CoreServices.FormExtension.RequestedProperty> DefaultRequestedPropertiesForEdit
            = new List<CoreComponent.CoreServices.FormExtension.RequestedProperty>
            {
                new CoreComponent.CoreServices.FormExtension.RequestedProperty(nameof(Activity.SchedulingKind))
            };

        /// <summary>
        /// Keys flagged together as form-notifying and, when locked, as read-only. Restriction is
        /// handled separately because it appears in EnumProperties, not Properties.
        /// </summary>
        private static readonly string[] CalculationProperties =
        {
            nameof(Activity.StartDate),
            nameof(Activity.EndDate),
            nameof(Activity.RestrictionDate),
            nameof(Activity.Duration),
            nameof(Activity.Workload)
        };

        #region Override methods

        /// <summary>
        /// With no tag the template may be null when no project can be found, and creation throws
        /// when the parent activity is not of kind Activity.
        /// </summary>
        public override object GetTemplateForCreateElement(RiaSession session, object contextEntity, string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return CreateDefaultActivityTemplate(session, contextEntity);
            }

            return base.GetTemplateForCreateElement(session, contextEntity, contextTag);
        }

        public override IEnumerable<CoreComponent.CoreServices.FormExtension.RequestedProperty> GetAlwaysRequestedProperties(RiaSession session,
                                                                                                                             object contextEntity,
                                                                                                                             string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return DefaultRequestedPropertiesForCreate;
            }

            return base.GetAlwaysRequestedProperties(session, contextEntity, contextTag);
        }

        public override IEnumerable<CoreComponent.CoreServices.FormExtension.RequestedProperty> GetAlwaysRequestedPropertiesForEdit(RiaSession session,
                                                                                                                                    object contextEntity,
                                                                                                                                    string contextTag)
        {
            if (string.IsNullOrEmpty(contextTag))
            {
                return DefaultRequestedPropertiesForEdit;
            }

            return base.GetAlwaysRequestedPropertiesForEdit(session, contextEntity, contextTag);
        }

        /// <summary>
        /// Does nothing unless viewData is QueryPropertiesViewData, the context is an Activity and
        /// the tag is empty. The read-only rules below only ever set flags to true, so the kind
        /// check and the scheduling check add to each other.
        /// </summary>
        public override void AfterQueryFormDialog(RiaSession session, object contextEntity, string contextTag, RiaFramework.RiaViewData.ViewData viewData)
        {
            if (!(viewData is QueryPropertiesViewData queryPropertiesViewData) ||
                !(contextEntity is Activity contextActivity))
            {
                return;
            }

            if (!string.IsNullOrEmpty(contextTag))
            {
                return;
            }

            SetRequiresFormNotificationForProperty(queryPropertiesViewData, CalculationProperties);
            SetRequiresFormNotificationForEnumProperty(queryPropertiesViewData, nameof(Activity.Restriction));
            SetIsReadOnlyForRelationshipProperty(queryPropertiesViewData, nameof(Activity.ReferencedActivity));

            // Any kind other than Activity, such as a reference, gets its calculation fields
            // locked.
            if (contextActivity.ActivityKind != ActivityKind.Activity)
            {
                SetIsReadOnlyPropertiesForReferenceActivity(queryPropertiesViewData);
            }

            SetIsReadOnlyPropertiesForSchedulingKind(queryPropertiesViewData, contextActivity);
        }

        #endregion

        #region Private methods

        private void SetIsReadOnlyPropertiesForSchedulingKind(QueryPropertiesViewData queryPropertiesViewData,
                                                              Activity contextActivity)
        {
            // An unsaved activity (Id 0) counts as childless without touching ChildActivities.
            var hasChildActivities = contextActivity.Id != 0 && contextActivity.ChildActivities.Count > 0;
            // Example: a saved activity with three children and AutomaticScheduling gets its
            // dates, duration, workload and restriction locked; any other scheduling kind leaves
            // them editable.
            if (contextActivity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling && hasChildActivities)
            {
                SetIsReadOnlyForCalculationProperties(queryPropertiesViewData);
            }
        }

        private void SetIsReadOnlyPropertiesForReferenceActivity(QueryPropertiesViewData queryPropertiesViewData)
        {
            SetIsReadOnlyForCalculationProperties(queryPropertiesViewData);
        }

        /// <summary>
        /// Locks the value fields in Properties and Restriction in EnumProperties, since the two
        /// live in different collections.
        /// </summary>
        private void SetIsReadOnlyForCalculationProperties(QueryPropertiesViewData queryPropertiesViewData)
        {
            SetIsReadOnlyForProperty(queryPropertiesViewData, CalculationProperties);
            SetIsReadOnlyForEnumProperty(queryPropertiesViewData, nameof(Activity.Restriction));
        }

        /// <summary>
        /// Keys are matched by exact string equality against the names. Properties not named are
        /// left as they are, and a flag that is already true stays true.
        /// </summary>
        private void SetIsReadOnlyForProperty(QueryPropertiesViewData queryPropertiesViewData, params string[] propertyNames)
        {
            foreach (var queryPropertyViewData in queryPropertiesViewData.Properties.Items)
            {
                if (propertyNames.Contains(queryPropertyViewData.Key))
                {
                    queryPropertyViewData.IsReadOnly = true;
                }
            }
        }

        private void SetRequiresFormNotificationForProperty(QueryPropertiesViewData queryPropertiesViewData, params string[] propertyNames)
        {
            foreach (var queryPropertyViewData in queryPropertiesViewData.Properties.Items)
            {
                if (propertyNames.Contains(queryPropertyViewData.Key))
                {
                    queryPropertyViewData.RequiresFormNotification = true;
                }
            }
        }

        private void SetRequiresFormNotificationForEnumProperty(QueryPropertiesViewData queryPropertiesViewData, params string[] propertyNames)
        {
            foreach (var queryEnumPropertyViewData in queryPropertiesViewData.EnumProperties.Items)
            {
                if (propertyNames.Contains(queryEnumPropertyViewData.Key))
                {
                    queryEnumPropertyViewData.RequiresFormNotification = true;
                }
            }
        }

        private void SetIsReadOnlyForEnumProperty(QueryPropertiesViewData queryPropertiesViewData, params string[] propertyNames)
        {
            foreach (var queryPropertyViewData in queryPropertiesViewData.EnumProperties.Items)
            {
                if (propertyNames.Contains(queryPropertyViewData.Key))
                {
                    queryPropertyViewData.IsReadOnly = true;
                }
            }
        }

        private void SetIsReadOnlyForRelationshipProperty(QueryPropertiesViewData queryPropertiesViewData,
                                                          params string[] propertyNames)
        {
            foreach (var queryRelationshipPropertyViewData in queryPropertiesViewData.Relationships.Items)
            {
                if (propertyNames.Contains(queryRelationshipPropertyViewData.Key))
                {
                    queryRelationshipPropertyViewData.IsReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Returns null when no project can be resolved. Duration and Workload are both 8 hours in
        /// ticks (288,000,000,000) with units Day and ManHours, and EndDate is always StartDate
        /// plus 8 hours.
        /// </summary>
        private Activity CreateDefaultActivityTemplate(RiaSession session, object contextEntity)
        {
            GetActivityContext(session, contextEntity, out var contextProject, out var parentAsActivity, out var parentAsPattern);

            // A parent activity of any kind other than Activity cannot receive children through
            // this form, so creation is refused with an exception.
            if (parentAsActivity != null && parentAsActivity.ActivityKind != ActivityKind.Activity)
            {
                throw new Exception("_MESSAGE_|ActivityCommands_Exception_ActivityFormExtension_CreateActivity");
            }

            if (contextProject == null)
            {
                return null;
            }

            DateTime startDate;
            DateTime? restrictionDate = null;
            ActivityRestrictionKind restrictionKind = ActivityRestrictionKind.AsSoonAsPossible;
            // The scheduling kind comes from the project's default setting.
            var schedulingKind = contextProject == null
                                     ? ActivitySchedulingKind.AutomaticScheduling
                                     : contextProject.DefaultActivitySchedulingKind;

            if (parentAsActivity != null)
            {
                // A parent inside a pattern passes its own start date on to the child unchanged.
                startDate = parentAsActivity.StartDate;

                var isInPattern = parentAsActivity.IsInPattern();
                if (!isInPattern)
                {
                    startDate = DateTime.Now.Date;
                    // Outside a pattern, the child starts today at the project's working-day start
                    // time and is pinned there. Example: a start time of 07:30 gives a start and
                    // restriction date of today 07:30, StartNotEarlierThan, and an end of 15:30.
                    startDate = startDate.Add(parentAsActivity.Project.DefaultWorkingDayStartTime.TimeOfDay);
                    restrictionDate = startDate;
                    restrictionKind = ActivityRestrictionKind.StartNotEarlierThan;
                }
            }
            else if (parentAsPattern != null && parentAsPattern.PatternActivities.Count > 0)
            {
                // Uses the earliest start date among the pattern's activities. A pattern with no
                // activities falls through to the today-at-08:00 default.
                startDate = parentAsPattern.PatternActivities.OrderBy(act => act.StartDate).ToList().First().StartDate;
            }
            else
            {
                // With a project but no parent, the start is today at 08:00 and the end at 16:00,
                // with AsSoonAsPossible and no restriction date.
                startDate = DateTime.Now.Date;
                startDate = startDate.AddHours(8);
            }

            var endDate = startDate.AddHours(8);

            return new Activity
            {
                StartDate = startDate,
                EndDate = endDate,
                RestrictionDate = restrictionDate,
                Restriction = restrictionKind,
                Duration = TimeSpan.FromHours(8).Ticks,
                DurationUnit = TimeUnit.Day,
                Workload = TimeSpan.FromHours(8).Ticks,
                WorkloadUnit = WorkloadUnit.ManHours,
                SchedulingKind = schedulingKind
            };
        }

        /// <summary>
        /// Resolves the context by type. A Project sets only contextProject. An Activity sets its
        /// Project and itself as the parent. A Pattern sets itself as the parent and its element
        /// context as the project, but only when that context is a Project. Any other type leaves
        /// all three null.
        /// </summary>
        private static void GetActivityContext(RiaSession session, object contextEntity, out Project contextProject, out Activity parentAsActivity,
                                               out Pattern parentAsPattern)
        {
            contextProject = null;
            parentAsActivity = null;
            parentAsPattern = null;

            if (contextEntity is Project asProjectEntity)
            {
                contextProject = asProjectEntity;
                return;
            }

            if (contextEntity is Activity asActivityEntity)
            {
                contextProject = asActivityEntity.Project;
                parentAsActivity = asActivityEntity;
                return;
            }

            if (contextEntity is Pattern asPatternEntity)
            {
                contextProject = IElementExtension.GetElementContext(asPatternEntity, session) as Project;
                parentAsPattern = asPatternEntity;
            }
        }

        #endregion
    }
}
