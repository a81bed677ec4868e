using System;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	/// <summary>
	/// Represents the working time interval per day per activity (a time span from - to)
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class ActivityWorkingTimePerDayTimeIntervalViewData : ViewData
	{
		[DataMember]
		public DateTime TimeFrom { get; set; }

		[DataMember]
		public DateTime TimeTo { get; set; }

		/// <summary>
		/// Sent separately from TimeFrom and TimeTo, so it need not equal their difference; Break
		/// is also transported on its own.
		/// </summary>
		[DataMember]
		public long ActualWorkingTime { get; set; }

		[DataMember]
		public long Break { get; set; }

		/// <summary>
		/// Each interval has its own description, apart from the one on the whole day.
		/// </summary>
		[DataMember]
		public string Description { get; set; }		
					
	}
}
