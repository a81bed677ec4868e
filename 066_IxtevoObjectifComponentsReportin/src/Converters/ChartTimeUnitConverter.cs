using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Converters {
	/// <summary>
	/// The <see cref="ChartTimeUnitConverter"/> class is used to convert specific values to a formatted string for chart displays.
	/// </summary>
	public class ChartTimeUnitConverter {
		#region public/protected methods

		/// <summary>
		/// Converts a value to a human-readable string.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="unit">The time unit.</param>
		/// <returns>The formatted string.</returns>
		public static string ConvertToFormattedString(double value, TimeUnit unit) {
			// The "0.#" format keeps at most one decimal and drops a trailing zero: 7.25 becomes
			// "7.3" and 8.0 becomes "8". The digits follow the current culture.
			string valueString = value.ToString("0.#");
			// The unit label is looked up by the key "TimeUnit_" plus the enum name, so renaming a
			// TimeUnit member needs a matching localization key.
			return string.Format("{0} {1}", valueString, LocalizationManager.Instance.LocalizeString(string.Format("TimeUnit_{0}", unit)));
		}

		#endregion public/protected methods
	}
}
