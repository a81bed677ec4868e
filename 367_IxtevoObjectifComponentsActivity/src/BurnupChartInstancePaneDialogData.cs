/*
 * Holds the same sample collection and maximum as the burnup pane object, but without the activity
 * name.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class BurnupChartInstancePaneDialogData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BurnupChartInstanceDataPointViewData> DataPoints { get; set; }

        /// <summary>
        /// Set independently of DataPoints, and nothing here derives it from the samples.
        /// </summary>
        [DataMember]
        public double MaxValueStoriesCompleted { get; set; }
    }
}
