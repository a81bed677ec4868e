namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

    /// <summary>
    /// This contains information of one property placeholder and in what entity
    /// and which property it was used
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternPropertyPlaceholderViewData : ViewData {
        /// <summary>
        /// Gets or sets the name of the placeholder under which it will be
        /// available
        /// </summary>
        [DataMember]
        public string PlaceholderDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the data type of values that can be assigned to the placeholder
        /// </summary>
        [DataMember]
        public PropertyTypeKind PropertyTypeKind { get; set; }

        /// <summary>
        /// Set alongside PropertyTypeKind; both travel over the contract and are read
        /// independently.
        /// </summary>
        [DataMember]
        public bool IsDateTime { get; set; }

        /// <summary>
        /// Typed as object, so any runtime value placed here must be serializable by the data
        /// contract serializer or the message fails.
        /// </summary>
        [DataMember]
        public object SubstituteValue { get; set; }

        /// <summary>
        /// An enumerable of entity identifiers that are referring to the property placeholder
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PatternPropertyPlaceholderEntityViewData> RequestingEntities { get; set; }

        /// <summary>
        /// Carried separately from RequestingEntities, so a placeholder can be requested by an
        /// activity with no entity in that list.
        /// </summary>
        [DataMember]
        public bool IsRequestedByActivity { get; set; }
    }
}
