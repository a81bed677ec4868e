/*
 * Describes one stereotype as a serializable node whose SubStereoTypes hold more nodes of the same
 * type, so a whole stereotype hierarchy can be sent as a tree.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas
{
    #region Modelling/SystemStereoTypes
    /// <summary>
    /// Serializable Wrapper for the View Model
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/WorkspaceComponent/WorkspaceViewDatas")]
    public class SystemStereoTypeViewData : ViewData
    {
        // -----------------------------------------------------------------
        // Serialization
        // -----------------------------------------------------------------

        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        /// <summary>
        /// BuildIn is a long here, the same as on StereoTypeDetailViewData, so a number and not
        /// only a flag crosses the wire.
        /// </summary>
        [DataMember]
        public long BuildIn { get; set; }

		/// <summary>
		/// Recursive member: each element is again a SystemStereoTypeViewData, held in a
		/// LazyViewDataCollection with the lazy attribute, unlike the plain ViewDataCollection that
		/// SystemStereoTypesViewData uses for its top level.
		/// </summary>
		[DataMember]
		[LazyViewDataChildViewCollection]
		public LazyViewDataCollection<SystemStereoTypeViewData> SubStereoTypes { get; set; }
        [DataMember]
        public bool TypeHasIdentifier { get; set; }
        [DataMember]
        public bool Abstract { get; set; }
        [DataMember]
        public bool IsArtifact { get; set; }
        [DataMember]
        public bool IsArtifactRelationship { get; set; }
        [DataMember]
        public StereoTypeContextKind ContextKind { get; set; }
    }
    #endregion
}
