/*
 * Resolves JSON schema metadata against the session: the entity type comes from the "entityType"
 * value, and the stereotype starts at the type's global stereotype and is refined by walking down
 * named sub-stereotypes.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon.JsonSchema;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices
{
    public static class JsonSchemaReaderExtensions
    {
        public static Type GetTargetEntityOrWrapperTypeOfJsonSchema(this JsonSchemaV7Reader schemaReader)
        {
            // The lookup's boolean result is ignored; whatever the out value holds is returned.
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(schemaReader.GetMetaPropertyValue("entityType"), out var targetEntityOrWrapperType);
            return targetEntityOrWrapperType;
        }

        public static IStereoType GetTargetStereoTypeOfJsonSchema(this JsonSchemaV7Reader schemaReader, RiaSession session, Type targetEntityType)
        {
            var targetStereoType = session.GetGlobalStereoTypeByType(targetEntityType);
            var stereoTypeHierarchy = schemaReader.GetMetaPropertyValue("stereoTypeHierarchy");
            if (string.IsNullOrEmpty(stereoTypeHierarchy))
            {
                return targetStereoType;
            }
            // The schema value must end with the global stereotype's own hierarchy string;
            // otherwise it is ignored and the global stereotype is returned.
            var fixedStereoTypeHierarchy = targetStereoType.GetStereoTypeHierarchy(session);
            if (stereoTypeHierarchy.EndsWith(fixedStereoTypeHierarchy) == false)
            {
                return targetStereoType;
            }

            // Example: with a fixed hierarchy "A" and a schema value "C|B|A", the prefix "C|B|"
            // splits into ["C", "B"]; reversed, the walk seeks B among A's sub-stereotypes, then C
            // among B's.
            var additionalStereoTypes = stereoTypeHierarchy.Substring(0, stereoTypeHierarchy.Length - fixedStereoTypeHierarchy.Length)
                .Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries)
                .Where(s => !string.IsNullOrWhiteSpace(s))
                .ToArray();
            foreach (var stereoTypeName in additionalStereoTypes.AsEnumerable().Reverse())
            {
                var nextHierarchyStereoType = targetStereoType.GetSubStereoTypesForContext(session, session.GetContextOrDefault()).FirstOrDefault(s => s.Name == stereoTypeName);
                if (nextHierarchyStereoType == null)
                {
                    // Stops at the first name not found and returns the deepest stereotype matched
                    // so far.
                    break;
                }
                targetStereoType = nextHierarchyStereoType;
            }
            return targetStereoType;
        }
    }
}
