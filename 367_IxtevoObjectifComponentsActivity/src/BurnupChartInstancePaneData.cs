/*
 * Bundles a named burnup chart with its activity name, its dated samples and one maximum, so a
 * pane gets the whole series in one serialized object.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
	public class BurnupChartInstancePaneData : ViewData
    {
        [DataMember]
        public string ActivityName { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BurnupChartInstanceDataPointViewData> DataPoints { get; set; }

        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Stored apart from DataPoints and never recomputed here when the samples change.
        /// </summary>
        [DataMember]
        public double MaxValueStoriesCompleted { get; set; }
    }
}
