/*
 * One artifact mapping stored in the XML configuration: a source key and name, the stereotype it
 * maps to, a query string and its property mappings.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations
{
    [Serializable]
    public class RestApiArtifactMappingConfiguration
    {
        public string SourceKey { get; set; }

        public string SourceName { get; set; }

        public string MappedStereoTypeName { get; set; }

        public List<RestApiArtifactPropertyMappingConfiguration> PropertyMappings { get; set; }
        public string QueryString { get; set; }
    }
}
