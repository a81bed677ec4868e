/*
 * Turns a stereotype-defined property into an EntityPropertyInfo and registers it under its
 * property key in the caller's dictionary, resolving the stereotype's entity id through the
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions
{
    internal static class PublicCollectionExtensions
    {
        public static EntityPropertyInfo AddPublicCollection(
            this Dictionary<string, EntityPropertyInfo> publicCollections,
                RiaSession session,
                Type declaringType,
                StereoTypePropertyInfo stereoTypePropertyInfo,
                string genericTypeFullName)
        {
            // The localization key uses the declaring type and the trimmed property name, while
            // the dictionary key is the separately supplied PropertyKey.
            var descriptionPropertyKey = declaringType.GetPersistentPropertyKey(stereoTypePropertyInfo.PropertyName);

            var localizationStringInfo = new LocalizationKeyInfo(
                descriptionPropertyKey, 
                stereoTypePropertyInfo.PropertyName,
                stereoTypePropertyInfo.StereoType != null ? stereoTypePropertyInfo.StereoType.Name : null);

            // EnumValues receives a copy of the list, so later edits to the stereotype info do not
            // reach it.
            var publicEntityInformation = new EntityPropertyInfo(
                stereoTypePropertyInfo.PropertyKey,
                genericTypeFullName,
                localizationStringInfo)
            {
                SourceArtifactPropertyName = stereoTypePropertyInfo.SourceArtifactPropertyName,
                EnumValues = stereoTypePropertyInfo.EnumValues.ToList(),
            };

            // Without a stereotype, StereoTypeId keeps its default and the localization info gets
            // a null stereotype name.
            if (stereoTypePropertyInfo.StereoType != null)
            {
                publicEntityInformation.StereoTypeId = EntityService.GetEntityId(session, stereoTypePropertyInfo.StereoType);
            }

            // Dictionary.Add throws on a duplicate PropertyKey, and it does so after the id lookup
            // above has already run.
            publicCollections.Add(stereoTypePropertyInfo.PropertyKey, publicEntityInformation);

            return publicEntityInformation;
        }
    }
}
