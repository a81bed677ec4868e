/*
 * Holds a stereotype-backed property's key, name, optional stereotype, source artifact name and
 * enum values, which AddPublicCollection turns into an EntityPropertyInfo.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos
{
    internal class StereoTypePropertyInfo
    {
        public StereoTypePropertyInfo(string propertyKey, string propertyName, IStereoType stereoType)
        {
            PropertyKey = propertyKey;
            PropertyName = propertyName;
            StereoType = stereoType;
            // EnumValues starts as an empty list, not null, and stays that way unless a caller
            // sets it.
            EnumValues = new List<string>();
        }

        public string PropertyKey { get; private set; }

        public string PropertyName { get; private set; }

        public IStereoType StereoType { get; private set; }

        public string SourceArtifactPropertyName { get; set; }

        public List<string> EnumValues { get; set; }
    }
}
