/*
 * View form of one value mapping, pairing a source key with a source name. Unlike
 * RestApiArtifactPropertyValueMappingConfiguration, it has no mapped value name member.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas
{
    [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RestApiComponent/RestApiViewDatas" )]
    public class RestApiArtifactPropertyValueMappingViewData : ViewData
    {
        #region Fields

        #endregion Fields

        #region Overrides

        #endregion Overrides

        #region Properties

        [DataMember] public string SourceKey { get; set; }

        [DataMember] public string SourceName { get; set; }

        #endregion Properties
    }
}
