using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
    /// Represents a page of earned value reports. A page consists of datapoints and max value.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class EarnedValueReportChartViewData: ViewData
    {
		[DataMember]
		[ViewDataChildViewCollection]
		public ViewDataCollection<EarnedValueReportViewData> EarnedValueReportDataPoints { get; set; }

		/// <summary>
		/// Largest value on the page, sent so the chart can scale its axis without scanning the
		/// points.
		/// </summary>
		[DataMember]
		public double MaxValue { get; set; }

		/// <summary>
		/// Currency is sent as text for labelling the values.
		/// </summary>
		[DataMember]
		public string CurrencyUnit { get; set; }

		[DataMember]
		public string Name { get; set; }
		[DataMember]
		public string StereoTypeHierarchy { get; set; }
	}
}
