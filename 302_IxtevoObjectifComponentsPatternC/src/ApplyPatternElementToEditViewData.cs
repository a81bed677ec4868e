namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// This contains required information for applying a pattern on the 
    /// element to edit
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class ApplyPatternElementToEditViewData : ViewData {

        #region Datamembers

        /// <summary>
        /// Gets or sets the ElementToEdits Name
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ElementToEdits stereotype hierarchy path
        /// </summary>
        /// <value>
        /// The stereo type hierarchy.
        /// </value>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Gets or sets the ID of the form which should be used for
        /// element to create with ElementToEdit (if ElementToEdit changed
        /// then this contains null)
        /// </summary>
        /// <value>
        /// The form to use id.
        /// </value>
        [DataMember]
        public EntityId FormToUseId { get; set; }

        /// <summary>
        /// Gets or sets the name of the stereotype of the form that should
        /// be used for element to create with ElementToEdit (if ElementToEdit changed
        /// then this contains null)
        /// </summary>
        /// <value>
        /// The name of the form to use context stereo type.
        /// </value>
        [DataMember]
        public string FormToUseContextStereoTypeName { get; set; }

        /// <summary>
        /// Gets or sets the kind of the form to use form execution.
        /// </summary>
        /// <value>
        /// The kind of the form to use form execution.
        /// </value>
        [DataMember]
        public FormExecutionKind FormToUseFormExecutionKind { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the element to edit
        /// is a diagram entity
        /// </summary>
        /// <value>
        /// <c>true</c> if [is element to edit diagram entity]; otherwise, <c>false</c>.
        /// </value>
        [DataMember]
        public bool IsElementToEditDiagramEntity { get; set; }

        #endregion
    }
}
