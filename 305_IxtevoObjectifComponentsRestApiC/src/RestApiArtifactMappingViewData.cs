/*
 * View form of an artifact mapping: the source key and name, a query string and its property
 * mappings as child views. Unlike RestApiArtifactMappingConfiguration, it has no stereotype name
 * member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiArtifactMappingViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<RestApiArtifactPropertyMappingViewData> PropertyMappings { get; set; }

        [DataMember] public string SourceKey { get; set; }
        [DataMember] public string SourceName { get; set; }
        [DataMember] public string QueryString { get; set; }

        #endregion Properties
    }
}
