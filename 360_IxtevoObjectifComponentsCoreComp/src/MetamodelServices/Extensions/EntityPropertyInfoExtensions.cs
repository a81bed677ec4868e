namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.Extensions
{
    using System;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices.PropertyInfos;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// Resolves entity or wrapper types and stereotypes from TypeAsString, where '/' and '#' both
    /// separate the type name from a stereotype name.
    /// </summary>
    public static class EntityPropertyInfoExtensions
    {
        #region Public Methods and Operators

        /// <summary>
        /// Gets the Entity or wrapper type.
        /// </summary>
        /// <param name="propertyInfo">
        /// The Entity property info.
        /// </param>
        /// <returns>
        /// The Entity or wrapper type.
        /// </returns>
        public static Type GetEntityOrWrapperType(this EntityPropertyInfo propertyInfo)
        {
            // The Try result is ignored; when no known type matches, the out value stays at its
            // default, so null is returned instead of an exception being thrown.
            EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                propertyInfo.GetEntityOrWrapperTypeName(),
                out var entityOrWrapperType);
            return entityOrWrapperType;
        }

        /// <summary>
        /// Gets the type name of the Entity or wrapper.
        /// </summary>
        /// <param name="propertyInfo">
        /// The Entity property info.
        /// </param>
        /// <returns>
        /// The type name of the Entity or wrapper.
        /// </returns>
        public static string GetEntityOrWrapperTypeName(this EntityPropertyInfo propertyInfo)
        {
            // Both separators become '|' so one split handles both; for example "Ns.Task#Bug" and
            // "Ns.Task/Bug" both give "Ns.Task".
            string entityOrWrapperTypeName = propertyInfo.TypeAsString.Replace('/', '|').Replace('#', '|');

            if (entityOrWrapperTypeName.Contains("|"))
            {
                // Only the first segment is kept; later segments are dropped.
                entityOrWrapperTypeName = entityOrWrapperTypeName.Split('|')[0];
            }

            return entityOrWrapperTypeName;
        }

        /// <summary>
        /// The get stereo type.
        /// </summary>
        /// <param name="propertyInfo">
        /// The property info.
        /// </param>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <returns>
        /// A result Stereo Type.
        /// </returns>
        public static IStereoType GetStereoType(this EntityPropertyInfo propertyInfo, RiaSession session)
        {
            string stereoTypeName = propertyInfo.TypeAsString.Replace('/', '|').Replace('#', '|');
            // Repeating the replacement changes nothing, since the first pass already removed
            // every '/' and '#'.
            stereoTypeName = stereoTypeName.Replace('/', '|').Replace('#', '|');

            IStereoType stereoType;

            if (stereoTypeName.Contains("|"))
            {
                string[] tokens = stereoTypeName.Split('|');
                // The second segment is the stereotype name and is resolved in the session's
                // context; it is looked up by name only, without checking the type segment.
                stereoType = GetStereoTypeByName(session, tokens[1]);
            }
            else
            {
                // With no separator the whole string is a type name and the global stereotype
                // registered for it is used; the TryGet call suggests a null result is possible.
                stereoType = session.TryGetGlobalStereoTypeByFullTypeName(propertyInfo.GetEntityOrWrapperTypeName());
            }

            return stereoType;
        }

        /// <summary>
        /// The get stereo type by name.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextStereoTypeName">
        /// The context stereo type name.
        /// </param>
        /// <returns>
        /// The Stereo Type by name.
        /// </returns>
        /// <exception cref="Exception">
        /// Thrown when no stereo type with the given name exists in the context.
        /// </exception>
        private static IStereoType GetStereoTypeByName(RiaSession session, string contextStereoTypeName)
        {
            IStereoType result = null;
            // Only a Project or Organization context can resolve stereotype names; any other
            // context leads to the exception below.
            IElement contextClass = session.GetContext();

            if (contextClass is Project)
            {
                result = (contextClass as Project).GetStereoTypeByName(session, contextStereoTypeName);
            }

            if (contextClass is Organization)
            {
                result = (contextClass as Organization).GetStereoTypeByName(session, contextStereoTypeName);
            }

            if (result == null)
            {
                // Unlike the global lookup, a named stereotype that is missing is an error, not a
                // null result.
                throw new Exception(string.Format("StereoType '{0}' does not exist.", contextStereoTypeName));
            }

            return result;
        }

        #endregion
    }
}
