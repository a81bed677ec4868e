/*
 * Gathers the data of one replace dialog into a single data contract. It holds an optional date
 * range, working time figures, project and resource pool names and ids, a project calendar,
 * project start and end dates, and three user lists. AvailableResourcePoolUsers,
 * AssignedProjectUsers and ReplacingUsers hold the three row types of this namespace. The class
 * has no rule linking the lists or the figures; any ordering of the dates, or relation between the
 * working time values, is up to the surrounding code.
 */
#pragma warning disable CS0108, CS1591

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System;
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    [global::System.Runtime.Serialization.DataContractAttribute(Namespace ="http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ReplaceResourceRequestDialogData : global::Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        /// <summary>
        /// Nullable range bounds, whereas ProjectStartDate and ProjectEndDate below are plain
        /// DateTime: an open bound is null here but DateTime.MinValue there when unset.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<System.DateTime> DateFrom
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<System.DateTime> DateTo
        {
            get;
            set;
        }

        /// <summary>
        /// There are three Int64 working time figures, and WorkingTimeUnit is the only unit member
        /// in the class; nothing here converts between units or between the figures.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 WorkingTime
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ConfirmedWorkingTime
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int64 ProjectDefaultWorkingTimePerDay
        {
            get;
            set;
        }

        /// <summary>
        /// Names and ids are stored separately, so a name can fall out of step with its id; nothing
        /// here looks one up from the other.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String ProjectName
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String ResourcePoolName
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ProjectId
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.EntityId ResourcePoolId
        {
            get;
            set;
        }

        /// <summary>
        /// Three lists of different row types. Each starts null because nothing initializes it, and
        /// the serializer runs no constructor on incoming data.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceRequestDialogResourcePoolUserViewData> AvailableResourcePoolUsers
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceRequestDialogAssignedProjectUserViewData> AssignedProjectUsers
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewCollectionAttribute()]
        public global::Ixtevo.RiaFramework.RiaViewData.ViewDataCollection<global::Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ReplaceRequestDialogProjectUserViewData> ReplacingUsers
        {
            get;
            set;
        }

        /// <summary>
        /// A single calendar child view, serialized in full as part of the dialog data.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::Ixtevo.RiaFramework.RiaViewData.ViewDataChildViewAttribute()]
        public global::Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.ProjectCalendarsViewData ProjectCalendar
        {
            get;
            set;
        }

        /// <summary>
        /// Plain DateTime members: unset values go out as DateTime.MinValue, and the Kind travels
        /// with each value, so local and UTC times are not interchangeable on the other side.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ProjectStartDate
        {
            get;
            set;
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.DateTime ProjectEndDate
        {
            get;
            set;
        }

        /// <summary>
        /// A single unit member for the whole dialog; this class does not apply it to any figure
        /// itself.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit WorkingTimeUnit
        {
            get;
            set;
        }
    }
}
