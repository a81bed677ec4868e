/*
 * View form of one property mapping, with nested value mappings, the source key and name, the
 * property kind, and flags for a read-only source, state and one-way sync.
 */
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiArtifactPropertyMappingViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RestApiArtifactPropertyValueMappingViewData> PropertyValueMappings { get; set; }

        [DataMember] public string SourceKey { get; set; }

        [DataMember] public string SourceName { get; set; }

        [DataMember] public PropertyTypeKind PropertyTypeKind { get; set; }

        [DataMember] public bool SourceIsReadOnly { get; set; }

        [DataMember] public bool IsState { get; set; }
        /// <summary>
        /// A boolean here, whereas RestApiArtifactPropertyMappingConfiguration stores a
        /// RestApiSynchronizationDirection. No conversion between the two happens in this class.
        /// </summary>
        [DataMember] public bool IsSyncOnlyInOneDirection { get; set; }
        #endregion Properties
    }
}
