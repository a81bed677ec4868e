namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Extension methods that register property descriptors in a dictionary keyed by property key;
    /// every add path ends in Dictionary.Add, so registering the same key twice throws
    /// ArgumentException rather than replacing the first entry.
    /// </summary>
    public static class PublicGetterExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        /// Adds the byte public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="propertyType">
        /// The property Type.
        /// </param>
        /// <param name="propertyTypeName">
        /// The property type name.
        /// </param>
        /// <param name="navigationPropertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// An EntityPropertyInfo instance.
        /// </returns>
        public static EntityPropertyInfo AddBytePublicGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            RiaSession session,
            IPropertyType propertyType,
            string propertyTypeName,
            StereoTypePropertyNavigationInfo navigationPropertyInfo)
        {
            // Only byte-array property types stored as Png or Vector count as images; any other
            // type or format registers nothing and returns null, so callers must handle a null
            // result.
            if (propertyType.Type == PropertyTypeType.PTT_BYTEARRAYPROPERTY
                && (propertyType.ByteArrayFormat == ByteArrayFormat.Image
                    || propertyType.ByteArrayFormat == ByteArrayFormat.Vector))
            {
                // The property type's name serves as the property name and the given type name as
                // the key; no reflected property is passed, so the localization entry falls back
                // to the plain property name.
                return publicGetters.InternalAddBytePublicGetter(
                    session,
                    propertyType.Name,
                    propertyTypeName,
                    null,
                    navigationPropertyInfo);
            }

            return null;
        }

        /// <summary>
        /// Adds the byte public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The property info.
        /// </param>
        /// <param name="navigationPropertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// An EntityPropertyInfo instance.
        /// </returns>
        public static EntityPropertyInfo AddBytePublicGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            RiaSession session,
            PropertyInfo contextPropertyInfo,
            StereoTypePropertyNavigationInfo navigationPropertyInfo = null)
        {
            // The reflected property's name serves as both display name and dictionary key, so two
            // properties with the same name in one dictionary collide on Add.
            return publicGetters.AddBytePublicGetter(
                session,
                contextPropertyInfo.Name,
                contextPropertyInfo.Name,
                contextPropertyInfo,
                navigationPropertyInfo);
        }

        /// <summary>
        /// Adds the byte public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The property info.
        /// </param>
        /// <param name="navigationPropertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// An EntityPropertyInfo instance.
        /// </returns>
        public static EntityPropertyInfo AddBytePublicGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            RiaSession session,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            StereoTypePropertyNavigationInfo navigationPropertyInfo)
        {
            // The image or icon check comes before any registration; when it fails the dictionary
            // is left unchanged and null is returned.
            if (contextPropertyInfo.IsImageOrIconByteArray())
            {
                return publicGetters.InternalAddBytePublicGetter(
                    session,
                    propertyName,
                    propertyKey,
                    contextPropertyInfo,
                    navigationPropertyInfo);
            }

            return null;
        }

        /// <summary>
        /// Adds the byte public navigation getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The context property info.
        /// </param>
        /// <param name="navigationPropertyInfos">
        /// The navigation property infos.
        /// </param>
        public static void AddBytePublicNavigationGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            IList<StereoTypePropertyNavigationInfo> navigationPropertyInfos)
        {
            // The same image or icon check as the single-navigation path; when it fails nothing is
            // added and the caller gets no signal, since this method returns void.
            if (contextPropertyInfo.IsImageOrIconByteArray())
            {
                publicGetters.InternalAddBytePublicNavigationGetter(
                    propertyName,
                    propertyKey,
                    contextPropertyInfo,
                    navigationPropertyInfos);
            }
        }

        /// <summary>
        /// Internals the add byte public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The property info.
        /// </param>
        /// <param name="navigationPropertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// An EntityPropertyInfo instance.
        /// </returns>
        private static EntityPropertyInfo InternalAddBytePublicGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            RiaSession session,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            StereoTypePropertyNavigationInfo navigationPropertyInfo)
        {
            // Every byte getter is registered with the value "Image", so image properties are told
            // apart by this value rather than by their type.
            return publicGetters.AddPublicGetter(
                session,
                propertyName,
                propertyKey,
                "Image",
                contextPropertyInfo,
                navigationPropertyInfo);
        }

        /// <summary>
        /// Internals the add byte public navigation getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The context property info.
        /// </param>
        /// <param name="navigationPropertyInfos">
        /// The navigation property infos.
        /// </param>
        private static void InternalAddBytePublicNavigationGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            PropertyInfo contextPropertyInfo,
            IList<StereoTypePropertyNavigationInfo> navigationPropertyInfos)
        {
            // Uses the same "Image" value as the single-navigation path so both kinds of image
            // descriptor look alike to consumers.
            publicGetters.AddPublicNavigationGetter(
                propertyName,
                propertyKey,
                "Image",
                contextPropertyInfo,
                navigationPropertyInfos);
        }

        /// <summary>
        /// Adds the public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="propertyValue">
        /// The property value.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The property info.
        /// </param>
        /// <param name="navigationPropertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// An EntityPropertyInfo instance.
        /// </returns>
        public static EntityPropertyInfo AddPublicGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            RiaSession session,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            StereoTypePropertyNavigationInfo navigationPropertyInfo = null)
        {
            // Passes no context stereotype, so the descriptor gets no StereoTypeId and the session
            // is not queried for one.
            return publicGetters.AddPublicGetter(
                session,
                propertyName,
                propertyKey,
                propertyValue,
                contextPropertyInfo,
                null,
                navigationPropertyInfo);
        }

        /// <summary>
        /// Adds the public navigation getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="propertyValue">
        /// The property value.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The context property info.
        /// </param>
        /// <param name="navigationPropertyInfos">
        /// The navigation Property Infos.
        /// </param>
        public static void AddPublicNavigationGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            IList<StereoTypePropertyNavigationInfo> navigationPropertyInfos)
        {
            // Passes no context stereotype; the navigation overload never sets a StereoTypeId in
            // any case.
            publicGetters.AddPublicNavigationGetter(
                propertyName,
                propertyKey,
                propertyValue,
                contextPropertyInfo,
                null,
                navigationPropertyInfos);
        }

        /// <summary>
        /// Adds the public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="propertyValue">
        /// The property value.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The property info.
        /// </param>
        /// <param name="contextStereoType">
        /// The stereo Type.
        /// </param>
        /// <param name="navigationPropertyInfo">
        /// The property info.
        /// </param>
        /// <returns>
        /// An EntityPropertyInfo instance.
        /// </returns>
        public static EntityPropertyInfo AddPublicGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            RiaSession session,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            IStereoType contextStereoType,
            StereoTypePropertyNavigationInfo navigationPropertyInfo = null)
        {
            // Localization keys are collected in order: the navigation step first, then the
            // context property, so the most specific key for the path comes first.
            var localizationKeyInfoList = new List<LocalizationKeyInfo>();

            if (navigationPropertyInfo != null)
            {
                // Assumes NavigationProperty is set whenever a navigation info is given; a null
                // stereotype on the navigation step yields a null stereotype key instead of
                // failing.
                localizationKeyInfoList.Add(
                    new LocalizationKeyInfo(
                        navigationPropertyInfo.NavigationProperty.GetPersistentPropertyKey(),
                        navigationPropertyInfo.PropertyName,
                        navigationPropertyInfo.StereoType != null ? navigationPropertyInfo.StereoType.Name : null));
            }

            if (contextPropertyInfo != null)
            {
                // Without navigation the descriptor's own key is used for localization; with
                // navigation the reflected name is used, because the key may then describe the
                // whole path and not this property.
                string localizationPropertyKey = navigationPropertyInfo == null
                                                     ? propertyKey
                                                     : contextPropertyInfo.Name;
                string localizationStereoTypeKey = contextStereoType != null ? contextStereoType.Name : null;

                localizationKeyInfoList.Add(
                    new LocalizationKeyInfo(
                        contextPropertyInfo.DeclaringType.GetPersistentPropertyKey(contextPropertyInfo.Name),
                        localizationPropertyKey,
                        localizationStereoTypeKey));
            }
            else
            {
                // Without reflection data only the plain property name can be offered as a
                // localization key.
                localizationKeyInfoList.Add(new LocalizationKeyInfo(null, propertyName, null));
            }

            var result = new EntityPropertyInfo(
                propertyKey,
                propertyValue,
                localizationKeyInfoList,
                contextPropertyInfo);

            // The stereotype id is resolved only when a context stereotype is given, which needs
            // the session; with no stereotype the session may be null.
            if (contextStereoType != null)
            {
                result.StereoTypeId = EntityService.GetEntityId(session, contextStereoType);
            }

            // Add throws on a duplicate key; in that case the descriptor is built but never
            // stored.
            publicGetters.Add(propertyKey, result);

            return result;
        }

        /// <summary>
        /// Adds the public getter.
        /// </summary>
        /// <param name="publicGetters">
        /// The public getters.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="propertyKey">
        /// The property key.
        /// </param>
        /// <param name="propertyValue">
        /// The property value.
        /// </param>
        /// <param name="contextPropertyInfo">
        /// The context Property Info.
        /// </param>
        /// <param name="contextStereoType">
        /// The context Stereo Type.
        /// </param>
        /// <param name="navigationPropertyInfos">
        /// The navigation Property Infos.
        /// </param>
        public static void AddPublicNavigationGetter(
            this Dictionary<string, EntityPropertyInfo> publicGetters,
            string propertyName,
            string propertyKey,
            string propertyValue,
            PropertyInfo contextPropertyInfo,
            IStereoType contextStereoType,
            IList<StereoTypePropertyNavigationInfo> navigationPropertyInfos)
        {
            var localizationKeyInfoList = new List<LocalizationKeyInfo>();

            // Null and empty lists both produce no navigation keys; each step adds one key in list
            // order.
            if (navigationPropertyInfos != null)
            {
                foreach (StereoTypePropertyNavigationInfo navigationPropertyInfo in navigationPropertyInfos)
                {
                    localizationKeyInfoList.Add(
                        new LocalizationKeyInfo(
                            navigationPropertyInfo.NavigationProperty.GetPersistentPropertyKey(),
                            navigationPropertyInfo.PropertyName,
                            navigationPropertyInfo.StereoType != null
                                ? navigationPropertyInfo.StereoType.Name
                                : null));
                }
            }

            if (contextPropertyInfo != null)
            {
                // An empty list is treated like null here, so the descriptor key is used just as
                // it is when there is no navigation.
                string localizationPropertyKey =
                    navigationPropertyInfos == null || !navigationPropertyInfos.Any()
                        ? propertyKey
                        : contextPropertyInfo.Name;
                string localizationStereoTypeKey = contextStereoType != null ? contextStereoType.Name : null;

                localizationKeyInfoList.Add(
                    new LocalizationKeyInfo(
                        contextPropertyInfo.DeclaringType.GetPersistentPropertyKey(contextPropertyInfo.Name),
                        localizationPropertyKey,
                        localizationStereoTypeKey));
            }
            else
            {
                localizationKeyInfoList.Add(new LocalizationKeyInfo(null, propertyName, null));
            }

            var result = new EntityPropertyInfo(
                propertyKey,
                propertyValue,
                localizationKeyInfoList,
                contextPropertyInfo);

            // No StereoTypeId is set here even when a context stereotype is given; only its name
            // appears, in the localization key.
            publicGetters.Add(propertyKey, result);
        }

        #endregion
    }
}
