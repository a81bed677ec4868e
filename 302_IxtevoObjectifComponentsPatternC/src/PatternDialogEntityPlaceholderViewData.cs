namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This contains information about a placeholder for an entity within the pattern dialog
	/// </summary>
	/// See also <seealso cref="PatternDialogEntityPropertyPlaceholderViewData"/>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class PatternDialogEntityPlaceholderViewData : ViewData {

	    /// <summary>
	    /// Gets or sets the relevant properties for that one entity
	    /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PatternDialogEntityPropertyPlaceholderViewData> PropertyPlaceholders { get; set; }

	    /// <summary>
	    /// Gets or sets the unique qualified path
	    /// </summary>
        [DataMember]
        public string UniqueIdentifier { get; set; }

		/// <summary>
		/// Gets or sets the name of the entity
		/// </summary>
        [DataMember]
        public string Name { get; set; }

		/// <summary>
		/// Gets or sets the stereo type hierarchy of the entity
		/// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
		/// Gets or sets the stereo type name of the entity
		/// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
		/// Gets or sets the qualified path of namespaces that lead to the entity
		/// E.g. "Entities:User Interface:BusinessEntity1:BusinessEntity2"
		/// </summary>
        [DataMember]
        public string QualifiedPath { get; set; }
    }
}
