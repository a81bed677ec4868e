/*
 * Stores one simple signal node for serialization as a long stacking order, a bool expanded flag,
 * the doubles Width, X, Y and Height, and the stereotype's name, id and nullable custom color.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class SignalNodeSimpleViewData : ViewData
    {
        #region Managed

        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        /// <summary>
        /// All four doubles default to 0 on a new instance, and nothing here checks for negative,
        /// zero or non-finite values.
        /// </summary>
        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public Nullable<long> StereoTypeCustomColor { get; set; }
        #endregion
    }
}
