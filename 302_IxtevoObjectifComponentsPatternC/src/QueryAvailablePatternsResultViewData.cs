namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// This contains a list of available patterns
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class QueryAvailablePatternsResultViewData : ViewData {
        #region DataMembers

        /// <summary>
        /// Gets or sets a list of pattern parents with their available patterns
        /// </summary>
        /// <value>
        /// The entities with patterns.
        /// </value>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<AvailablePatternsViewData> EntitiesWithPatterns { get; set; }

        #endregion

    }
}
