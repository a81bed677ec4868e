/*
 * Carries a flow final node's position, size, z-order, expanded flag and stereotype as a
 * serializable ViewData contract that only stores values.
 */
using System.Diagnostics.CodeAnalysis;
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ModelActivityComponent/ModelActivityViewDatas")]
    public class ActivityFlowFinalNodeSimpleViewData : ViewData
    {
        /// <summary>
        /// ZIndex has no range limits here, and any long value, negative included, is kept.
        /// </summary>
        [DataMember]
        public long ZIndex { get; set; }
        [DataMember]
        public bool IsExpanded { get; set; }
        [DataMember]
        public double Width { get; set; }
        [DataMember]
        public double X { get; set; }
        /// <summary>
        /// X, Y, Width and Height accept any double, because no clamping or checking happens in
        /// this class.
        /// </summary>
        [DataMember]
        public double Y { get; set; }
        [DataMember]
        public double Height { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
    }
}
