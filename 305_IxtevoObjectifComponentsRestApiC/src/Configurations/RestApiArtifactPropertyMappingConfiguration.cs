/*
 * One property mapping inside an artifact mapping: the source key and name, the mapped property,
 * its kind, whether that property is built in, the sync direction and nested value mappings.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations
{
    [Serializable]
    public class RestApiArtifactPropertyMappingConfiguration
    {
        public string SourceKey { get; set; }

        public string SourceName { get; set; }

        public string MappedPropertyName { get; set; }

        public PropertyTypeKind PropertyTypeKind { get; set; }

        /// <summary>
        /// Both is 0, the enum default, so a mapping whose XML lacks this element deserializes as
        /// Both.
        /// </summary>
        public RestApiSynchronizationDirection SynchronizationDirection { get; set; }

        public bool MappedPropertyIsBuiltIn { get; set; }

        public List<RestApiArtifactPropertyValueMappingConfiguration> PropertyValueMappings { get; set; }
    }
}
