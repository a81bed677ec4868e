namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// This contains one entity and the properties which reference the property placeholder
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternPropertyPlaceholderEntityViewData : ViewData {
        /// <summary>
        /// Unique identifier/path of an entity
        /// </summary>
        [DataMember]
        public string UniqueIdentifier { get; set; }

        /// <summary>
        /// Properties that reference the property placeholder
        /// </summary>
        [DataMember]
        public List<string> Properties { get; set; }
    }
}
