namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    #region Usings

    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;
    using Enumerations = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

    #endregion

    /// <summary>
    /// Describes a purpose a <see cref="CoreProjectContextViewData"/> can be used for.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class ProjectContextStereoTypeViewData : ViewData
    {
        #region Properties

        /// <summary>
        /// The name of this stereotype.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// An icon for this stereotype.
        /// </summary>
        [DataMember]
        public byte[] Icon { get; set; }

        /// <summary>
        /// The id of the parent project context stereotype.
        /// </summary>
        [DataMember]
        public EntityId SuperStereoTypeId { get; set; }

        /// <summary>
        /// Displays a readable hierarchy of all super stereotypes.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        #endregion
    }
}
