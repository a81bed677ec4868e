/*
 * Serializes one generalisation set node: its stacking order, its compartment heights held as a
 * single string, width, height, X and Y, a child view data for the generalisation set, and an
 * intermediary id string.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class GeneralisationSetNodeViewData : ViewData
    {
        #region Managed

        [DataMember]
        public long ZIndex { get; set; }

        /// <summary>
        /// The heights are kept as text, so this class never parses or validates them.
        /// </summary>
        [DataMember]
        public String RelativeCompartmentHeightsAsString { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        [ViewDataChildView]
        public GeneralisationSetNodeGeneralisationSetViewData GeneralisationSet { get; set; }

        [DataMember]
        public String IntermediaryId { get; set; }
        #endregion
    }
}
