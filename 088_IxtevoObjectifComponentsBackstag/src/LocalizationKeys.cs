/*
 * Holds the localization keys for the employee presences view: column headers for date, start and
 * end time, break, duration and overtime, plus the actual and planned working time sums. Each
 * value comes from nameof of its own constant, so the key always equals the constant's name, and
 * renaming a constant also changes its key string.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Localization keys of the employee presence view, named for nameof lookups.
    /// </summary>
    internal static class LocalizationKeys
    {
        public const string EmployeePresencesView_HeaderText_Date = nameof(EmployeePresencesView_HeaderText_Date);
        public const string EmployeePresencesView_HeaderText_TimeFrom = nameof(EmployeePresencesView_HeaderText_TimeFrom);
        public const string EmployeePresencesView_HeaderText_TimeTo = nameof(EmployeePresencesView_HeaderText_TimeTo);
        public const string EmployeePresencesView_HeaderText_Break = nameof(EmployeePresencesView_HeaderText_Break);
        public const string EmployeePresencesView_HeaderText_Duration = nameof(EmployeePresencesView_HeaderText_Duration);
        public const string EmployeePresencesView_HeaderText_Overtime = nameof(EmployeePresencesView_HeaderText_Overtime);
        public const string EmployeePresencesView_TextBox_ActualWorkingTimeSum_Actual = nameof(EmployeePresencesView_TextBox_ActualWorkingTimeSum_Actual);
        public const string EmployeePresencesView_TextBox_ActualWorkingTimeSum_Planned = nameof(EmployeePresencesView_TextBox_ActualWorkingTimeSum_Planned);
    }
}
