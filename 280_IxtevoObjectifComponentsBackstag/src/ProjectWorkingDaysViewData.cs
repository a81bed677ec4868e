/*
 * Serializable view-data contracts describe working days and calendars at project and user level,
 * all deriving from ViewData. WorkingDayViewData is the shared day record: it holds a
 * WorkingTypeViewData child and a collection of WorkingDayTimeIntervalViewData.
 * ProjectWorkingDaysViewData and UserWorkingDaysViewData each hold a list of days with a selected
 * date range. WorkingDayDialogViewData wraps one day together with the working types offered
 * alongside it. ProjectWorkingDaysViewData also nests ProjectCalendarsViewData, which reuses
 * CalendarViewData.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	using System;
	using Ixtevo.RiaFramework.RiaViewData;
	using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// WorkingDayViewData and its WorkingType each carry a WorkingKind as independent members, and
	/// nothing keeps the two equal.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class WorkingDayViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.WorkingKind WorkingKind
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewAttribute()]
		public WorkingTypeViewData WorkingType
		{
			get;
			set;
		}

		/// <summary>
		/// This uses the same element type as the weekday intervals in CalendarViewData, so a
		/// change to WorkingDayTimeIntervalViewData affects both.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<WorkingDayTimeIntervalViewData> WorkingDayTimeIntervals
		{
			get;
			set;
		}

		/// <summary>
		/// StartDate and EndDate are non-nullable, so a day built without setting them is sent as
		/// DateTime.MinValue. No ordering between them is checked.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime StartDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime EndDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsHolidayICalImport
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class WorkingTypeViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Priority and Color are plain long values; the contract gives them no range, and nothing
		/// here fixes how Color is laid out.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public long Priority
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Description
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public long Color
		{
			get;
			set;
		}

		/// <summary>
		/// IsDefault is a per-item flag. Nothing in the contract limits how many items in
		/// AllAvailableWorkingTypes have it set.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsDefault
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public Objectif.Components.EntityComponent.EntityEnums.WorkingKind WorkingKind
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class ProjectCalendarsViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<CalendarViewData> Calendars
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class WorkingDayDialogViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewAttribute()]
		public WorkingDayViewData WorkingDayView
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<WorkingTypeViewData> AllAvailableWorkingTypes
		{
			get;
			set;
		}

		/// <summary>
		/// WorkingDayView is a single child and may be null until assigned. IsInCreatingMode is a
		/// separate flag and is not derived from it.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsInCreatingMode
		{
			get;
			set;
		}
	}

	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class ProjectWorkingDaysViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewAttribute()]
		public ProjectCalendarsViewData ProjectCalendarsView
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<WorkingDayViewData> WorkingDays
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// SelectedStartDate and SelectedEndDate are non-nullable, so an unset value arrives as
		/// DateTime.MinValue. Callers that treat an unset range specially must compare against that
		/// value.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime SelectedStartDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime SelectedEndDate
		{
			get;
			set;
		}

		/// <summary>
		/// IsTimeIntervalChanging and OnDelete are plain flags set by whoever fills the object. The
		/// same pair appears on UserWorkingDaysViewData with identical wire names.
		/// </summary>
		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsTimeIntervalChanging
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool OnDelete
		{
			get;
			set;
		}
	}

	/// <summary>
	/// This type carries WorkingDays, the selected range and the same two flags as
	/// ProjectWorkingDaysViewData. Instead of a calendar child it holds user identity fields, and
	/// it adds the IsAdministrativeMode, IsCurrentUser and CanEditEmployeeCalendar flags.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class UserWorkingDaysViewData : RiaViewData.ViewData
	{

		[System.Runtime.Serialization.DataMemberAttribute()]
		[RiaViewData.ViewDataChildViewCollectionAttribute()]
		public RiaViewData.ViewDataCollection<WorkingDayViewData> WorkingDays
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

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsAdministrativeMode
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsCurrentUser
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime SelectedStartDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public DateTime SelectedEndDate
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public string DatabaseUserInitials
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool IsTimeIntervalChanging
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool OnDelete
		{
			get;
			set;
		}

		[System.Runtime.Serialization.DataMemberAttribute()]
		public bool CanEditEmployeeCalendar
		{
			get;
			set;
		}
	}
}
