namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants
{
	/// <summary>
	/// Minor scale type
	/// </summary>
	public enum MinorScaleType
	{
		/// <summary>
		/// Hourly scale type
		/// Identified by Widths[0]
		/// </summary>
		Hours,
		/// <summary>
		/// Daily scale type
		/// Identified by Widths[1]
		/// </summary>
		Days,
		/// <summary>
		/// Weekly scale type
		/// Identified by Widths[2]
		/// </summary>
		Weeks,
		/// <summary>
		/// Monthly scale type
		/// Identified by Widths[3]
		/// </summary>
		Months,
		/// <summary>
		/// Quarterly scale type
		/// Identified by Widths[4]
		/// </summary>
		Quarters,
		/// <summary>
		/// Yearly scale type
		/// </summary>
		Years
	}
}
