namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
	using System.Runtime.Serialization;
	using Ixtevo.RiaFramework.RiaViewData;

	/// <summary>
	/// This contains information about one pattern element that
	/// need to be configured by the user before the 
	/// pattern can be copied
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
	public class PatternElementConfigurationViewData : ViewData {

		#region Datamembers

		/// <summary>
		/// Gets or sets the pattern element name
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		[DataMember]
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the position of the ElementToEdit
		/// </summary>
		/// <value>
		/// The position.
		/// </value>
		[DataMember]
		public long Position { get; set; }

		/// <summary>
		/// Gets or sets the pattern elements label
		/// </summary>
		/// <value>
		/// The label.
		/// </value>
		[DataMember]
		public string Label { get; set; }

		/// <summary>
		/// Gets or sets the pattern elements description
		/// </summary>
		/// <value>
		/// The description.
		/// </value>
		[DataMember]
		public string Description { get; set; }

		/// <summary>
		/// Gets or sets the id of the pattern to be copied which should contain the element 
		/// </summary>
		/// <value>
		/// The configuration Id.
		/// </value>
		[DataMember]
		public EntityId ConfigurationId { get; set; }

		/// <summary>
		/// Gets or sets the id of the pattern element which will be copied
		/// </summary>
		/// <value>
		/// The pattern element Id.
		/// </value>
		[DataMember]
		public EntityId PatternElementId { get; set; }

		/// <summary>
		/// Gets or sets the element to edit's stereotype hierarchy
		/// </summary>
		/// <value>
		/// The stereo type hierarchy.
		/// </value>
		[DataMember]
		public string StereoTypeHierarchy { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the ElementToEdit is a pattern context element
		/// </summary>
		/// <value>
		/// <c>true</c> if [is pattern context element]; otherwise, <c>false</c>.
		/// </value>
		[DataMember]
		public bool IsPatternContextElement { get; set; }

		/// <summary>
		/// Gets or sets the ID of the context artifact realization ship
		/// </summary>
		/// <value>
		/// The bound context artifact rel id.
		/// </value>
		[DataMember]
		public EntityId BoundContextArtifactRshipId { get; set; }

        /// <summary>
        /// Gets or sets the pattern element's client element name
        /// </summary>
        [DataMember]
        public string ClientElementName { get; set; }

        /// <summary>
        /// Gets or sets the pattern element's server element name
        /// </summary>
        [DataMember]
        public string ServerElementName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pattern element should be excluded on the apply pattern
        /// </summary>
        [DataMember]
        public bool ExcludeElementOnApplyPattern { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pattern element can be excluded on the apply pattern
        /// </summary>
        [DataMember]
        public bool CanExcludeElementOnApplyPattern { get; set; }

        /// <summary>
		/// Gets or sets the default target element id for the pattern element
		/// </summary>
		[DataMember]
		public EntityId DefaultTargetElementId { get; set; }

		/// <summary>
		/// Gets or sets the default target element name for the pattern element
		/// </summary>
		[DataMember]
		public string DefaultTargetElementName { get; set; }

		/// <summary>
		/// Gets or sets the default target element stereotype hierarchy for the pattern element
		/// </summary>
		[DataMember]
		public string DefaultTargetElementStereoTypeHierarchy { get; set; }

		/// <summary>
		/// Gets or sets the restriction stereotype id 
		/// </summary>
		[DataMember]
        public EntityId RestrictionStereoTypeId { get; set; }

		/// <summary>
		/// Gets or sets the restriction stereotype name
		/// </summary>
		[DataMember]
		public string RestrictionStereoTypeName { get; set; }

		/// <summary>
		/// Gets or sets the restriction stereotype hierarchy
		/// </summary>
		[DataMember]
		public string RestrictionStereoTypeHierarchy { get; set; }

		/// <summary>
		/// Gets or sets a value indicating if element represntation is a placeholder or not
		/// </summary>
		[DataMember]
		public bool IsPlaceholder { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the default target selection is
		/// allowed for the pattern element
		/// </summary>
		[DataMember]
		public bool IsDefaultTargetSelectionAllowedForEntity { get; set; }

        /// <summary>
        /// Gets or sets a list of available parent which can be used for the pattern element
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PatternElementConfigurationArtifactParentTypeData> ArtifactAvailableParentTypes { get; set; }

        /// <summary>
		/// Gets or sets the concatenated available parents for the 
		/// dependency target selection of the artifact
		/// </summary>
		[DataMember]
		public string AvailableParents { get; set; }

		/// <summary>
		/// Gets or sets the hierarchical id of the stereotype the element to edit currently has
		/// </summary>
		/// <value>
		/// The hierarchical stereo type id.
		/// </value>
		[DataMember]
		public string HierarchicalStereoTypeId { get; set; }

		/// <summary>
		/// Gets or sets the stereotype id the artifact element to edit currently has
		/// </summary>
		/// <value>
		/// The stereo type id.
		/// </value>
		[DataMember]
		public EntityId StereoTypeId { get; set; }

		/// <summary>
		/// Gets or sets the name of the stereotype the artifact element to edit currently has
		/// </summary>
		/// <value>
		/// The name of the stereo type.
		/// </value>
		[DataMember]
		public string StereoTypeName { get; set; }

		/// <summary>
		/// Gets or sets the hierarchical id of the stereotype which is restricted for the selection
		/// of the context artifact
		/// </summary>
		/// <value>
		/// The restriction stereotype hierarchical id.
		/// </value>
		[DataMember]
		public string RestrictionStereotypeHierarchicalId { get; set; }

		/// <summary>
		/// Gets or sets the type of the entity which is restricted for the selection of the context artifact
		/// </summary>
		/// <value>
		/// The type of the restriction entity.
		/// </value>
		[DataMember]
		public string RestrictionEntityType { get; set; }

		#endregion
	}

}
