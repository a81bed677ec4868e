/*
 * Carries the data for a value stream user dialog as one serializable graph. It holds identity and
 * description fields, the value stream project and portfolio names with their ids, working time
 * defaults and unit, and project start and end dates. It also nests a project calendar and three
 * user collections for replacing, assigned and available users. Each available user adds remaining
 * working times per calendar, a portfolio flag, a database user id, a user id and nested
 * availabilities.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    #region using
    #endregion using

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamUserDialogData : ViewData
    {
        #region Properties

        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public TimeUnit ValueStreamProjectDefaultWorkingTimeUnit { get; set; }

        /// <summary>
        /// A plain count with no unit of its own, so read it together with
        /// ValueStreamProjectDefaultWorkingTimeUnit.
        /// </summary>
        [DataMember]
        public long ValueStreamProjectDefaultWorkingTimePerDay { get; set; }

        [DataMember]
        public string ValueStreamProjectName { get; set; }

        [DataMember]
        public EntityId ValueStreamProjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember, ViewDataChildView]
        public ProjectCalendarsViewData ProjectCalendar { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamUserDialogProjectUserViewData> ReplacingUsers { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamUserDialogAssignedProjectUserViewData> AssignedProjectUsers { get; set; }

        [DataMember]
        public TimeUnit WorkingTimeUnit { get; set; }

        /// <summary>
        /// Both project dates are non-nullable and this type does not order them, so an end before
        /// the start is not rejected here.
        /// </summary>
        [DataMember]
        public DateTime ProjectEndDate { get; set; }

        [DataMember]
        public DateTime ProjectStartDate { get; set; }

        [DataMember]
        public string PortfolioName { get; set; }

        [DataMember]
        public EntityId PortfolioId { get; set; }

        [DataMember, ViewDataChildViewCollection]
        public ViewDataCollection<ValueStreamUserDialogAvailableUserViewData> AvailableUsers { get; set; }

        #endregion Properties
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
    public class ValueStreamUserDialogAvailableUserViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// Maps a user calendar id to a maximal remaining working time. Each calendar gets one
        /// entry; a duplicate key overwrites when set through the indexer and throws when added
        /// through Add.
        /// </summary>
        [DataMember]
        public Dictionary<long, long> MaxRemainingAvailableWorkingTimesByUserCalendarId { get; set; }

        [DataMember]
        public string FullName { get; set; }

        [DataMember]
        public bool IsPortfolioProjectUser { get; set; }

        [DataMember]
        public EntityId DatabaseUserId { get; set; }

        [DataMember]
        public EntityId UserId { get; set; }

        [DataMember, ViewDataChildView]
        public UserAvailabilitiesViewData UserAvailabilities { get; set; }
        #endregion Properties
    }
}
