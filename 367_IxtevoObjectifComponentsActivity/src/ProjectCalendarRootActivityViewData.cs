/*
 * Holds the start and end date of a project calendar root activity, plus a dictionary of extra
 * values. Both dates are non-nullable, read as DateTime.MinValue when unset, and are not checked
 * for order.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
    [System.Runtime.Serialization.DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    public class ProjectCalendarRootActivityViewData : Ixtevo.RiaFramework.RiaViewData.ViewData
    {
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime StartDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.DateTime EndDate { get; set; }
        [System.Runtime.Serialization.DataMember()]
        public System.Collections.Generic.Dictionary<string, object> AdditionalValues { get; set; }
    }
}
