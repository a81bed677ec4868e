namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// This represents the variation point element where a pattern should be applied
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternVariationViewData : ViewData {
        #region DataMembers

        /// <summary>
        /// Gets or sets the VariationPoint ID where the
        /// pattern should be applied
        /// </summary>
        /// <value>
        /// The variation point ID.
        /// </value>
        [DataMember]
        public EntityId VariationPointId { get; set; }
        #endregion

    }
}
