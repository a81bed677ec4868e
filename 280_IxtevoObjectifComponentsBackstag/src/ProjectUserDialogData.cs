/*
 * Serializable view-data contracts carry project-user dialog data and calendar availability, all
 * deriving from ViewData and holding no logic. ProjectUserDialogData is the largest type; it
 * references child view data for group members, profiles, hourly rates, an element state and a
 * user. The calendar types form a three-level tree: CalendarViewData holds WorkingWeekdayViewData
 * items, and each of those holds WorkingDayTimeIntervalViewData items. UserAvailabilitiesViewData
 * and ProjectUserAvailabilitiesViewData both wrap a collection of CalendarViewData. Members
 * without an explicit order serialize alphabetically by name after base-class members, so
 * reordering properties in source does not change the wire layout.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.RiaFramework.RiaViewData;
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// No DataMember here sets Order, IsRequired or EmitDefaultValue. A member missing from an
	/// incoming message is therefore left at its default: false for the flags, 0 for Rights, and
	/// null for strings, collections and child views.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class ProjectUserDialogData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsDisabled
		{
			get;
			set;
		}

		/// <summary>
		/// Rights travels as a plain 64-bit number; the contract gives it no range or structure, so
		/// any meaning of its value lives with the code that sets and reads it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long Rights
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsAdministrativeMode
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsActive
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsProjectAdministrator
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string RootPath
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId UserId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Note
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string TabPositionSettings
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<ProjectUserDialogProjectGroupMemberViewData> ProjectGroupMembers
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ProjectCurrencyUnit
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId ProjectId
		{
			get;
			set;
		}

		/// <summary>
		/// The element type is the base ViewData, so the serializer writes type information for
		/// each element. Every concrete subclass placed here must be a known type to the
		/// serializer, otherwise serialization fails at runtime.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewExtensionCollectionAttribute()]
		public RiaViewData.ViewDataCollection<RiaViewData.ViewData> HourlyRates
		{
			get;
			set;
		}

		/// <summary>
		/// Enum members serialize by name. A value that cannot be expressed with the names defined
		/// on HourlyRateDefaultKind makes serialization throw, so casting an arbitrary integer into
		/// this field fails only when the object is sent.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.HourlyRateDefaultKind InternalHourlyRateDefault
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.HourlyRateDefaultKind ExternalHourlyRateDefault
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<ProjectUserDialogProfileViewData> ProfileRshps
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool CanViewTimeRecordingReporting
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId AccessRightsId
		{
			get;
			set;
		}

		/// <summary>
		/// Single child views, unlike the collections, carry ViewDataChildViewAttribute. Element
		/// and User stay null until assigned.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewAttribute()]
		public Objectif.Components.CoreComponent.CoreViewDatas.ElementStateViewData Element
		{
			get;
			set;
		}

		/// <summary>
		/// ExportImportRights, OverrideExportImportRights and InheritedRights are three independent
		/// members. The contract holds both the own and the inherited value and leaves any choice
		/// between them to the code that reads the flag.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.ExportImportRights ExportImportRights
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool OverrideExportImportRights
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.ExportImportRights InheritedRights
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewAttribute()]
		public ProjectUserDialogUserViewData User
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsCurrentUserEdit
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Both validity bounds are nullable, so either end can be absent and is written as a nil
	/// element. Nothing here checks that ValidFromDate lies before ValidToDate.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class CalendarViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Nullable<System.DateTime> ValidFromDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Nullable<System.DateTime> ValidToDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<WorkingWeekdayViewData> WorkingWeekdays
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.TimeUnit AvailableWorkingTimeUnit
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.CalendarType CalendarType
		{
			get;
			set;
		}

		/// <summary>
		/// This is a plain long with no unit in its own member. AvailableWorkingTimeUnit is the
		/// separate member that holds a TimeUnit value.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long AvailableWorkingTime
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class WorkingWeekdayViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.Weekday Weekday
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<WorkingDayTimeIntervalViewData> WorkingDayTimeIntervals
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Start and end are full DateTime values rather than a time-of-day type, so the date part
	/// travels with each time. Nothing here checks that StartTime precedes EndTime or that
	/// intervals do not overlap.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class WorkingDayTimeIntervalViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime StartTime
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime EndTime
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.WorkingDayTimeIntervalType WorkingDayTimeIntervalType
		{
			get;
			set;
		}
	}

	/// <summary>
	/// Both availability wrappers reuse CalendarViewData, as does ProjectCalendarsViewData.
	/// Changing that type alters all three messages.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserAvailabilitiesViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<CalendarViewData> Calendars
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string FullName
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId DatabaseUserId
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class ProjectUserAvailabilitiesViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<CalendarViewData> Calendars
		{
			get;
			set;
		}

		/// <summary>
		/// ReadOnly, UserIsDisabled and SaveOnly are independent flags, and the contract does not
		/// stop them from being set in any combination.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool ReadOnly
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool UserIsDisabled
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool SaveOnly
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DatabaseUserFullName
		{
			get;
			set;
		}

		/// <summary>
		/// UserId and DatabaseUserId are separate EntityId members, and no link between them is
		/// enforced here.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId UserId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId DatabaseUserId
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string ProjectName
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public RiaViewData.EntityId ProjectId
		{
			get;
			set;
		}
	}
}
