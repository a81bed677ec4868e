/*
 * Lists the entity and wrapper types a session may build filters for, as a map from full type name
 * to display name; artifact entries use a type|stereotype key instead. It walks every
 * EntityTypeInfo from EntityTypeCache and drops types marked NoAccess. Artifact types expand into
 * one entry per sub stereo type, and the method keeps elements, element and dependency wrappers
 * and, on request, diagram wrappers. Finally it removes the type names that
 * GetForbiddenEntityTypes reads by SQL, except names the caller passes as exempt.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using SessionInfo = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices
{
    public class EntityTypeService
    {
        /// <summary>
        /// Same as the three-argument overload, with diagram types left out.
        /// </summary>
        public static Dictionary<string, string> GetAvailableEntityTypes(RiaSession session, params string[] notFilterableEntityTypes)
        {
            return GetAvailableEntityTypes(session, false, notFilterableEntityTypes);
        }

        /// <summary>
        /// Get entity type names that user is allowed to create filter for
        /// </summary>
        public static Dictionary<string, string> GetAvailableEntityTypes(RiaSession session, bool includeDiagramTypes, params string[] notFilterableEntityTypes)
        {
            Dictionary<string, string> availableEntityTypes = new Dictionary<string, string>();
            // Reads the static cache; if its initialization failed, the cache is empty and so is
            // the result.
            foreach (EntityTypeInfo entityTypeInfo in EntityTypeCache.GetEntityTypeInfos())
            {
                if (entityTypeInfo.ContextWrapperOrEntityTypeRestrictionKind.HasValue &&
                    entityTypeInfo.ContextWrapperOrEntityTypeRestrictionKind.Value == QueryAccessRestrictionKind.NoAccess)
                {
                    // this entity type must be skipped
                    continue;
                }

                if (entityTypeInfo.IsContextTypeArtifact || entityTypeInfo.IsContextTypeArtifactRelationship)
                {
                    // filtering artifacts need special handling
                    InsertArtifactTypes(session, entityTypeInfo.ContextEntityOrWrapperType, entityTypeInfo.SemanticEntityName, availableEntityTypes);
                }
                else
                {
                    if (typeof(IElement).IsAssignableFrom(entityTypeInfo.ContextEntityOrWrapperType))
                    {
                        // IElement
                        availableEntityTypes.Add(entityTypeInfo.ContextEntityOrWrapperType.FullName, entityTypeInfo.SemanticEntityName ?? entityTypeInfo.ContextEntityOrWrapperType.Name);
                    }
                    else if (typeof(IDomainEntityWrapper).IsAssignableFrom(entityTypeInfo.ContextEntityOrWrapperType) &&
                             entityTypeInfo.WrappedEntityType != null)
                    {
                        // IDomainEntity and IDomainDependency wrappers
                        // and also IAbstractDiagram is wrapper
                        if (entityTypeInfo.WrappedEntityType == typeof(IDomainElement) ||
                            entityTypeInfo.WrappedEntityType == typeof(IDomainDependency))
                        {
                            availableEntityTypes.Add(entityTypeInfo.ContextEntityOrWrapperType.FullName, entityTypeInfo.SemanticEntityName ?? entityTypeInfo.ContextEntityOrWrapperType.Name);
                        }
                        else if (includeDiagramTypes && typeof(IAbstractDiagram).IsAssignableFrom(entityTypeInfo.WrappedEntityType))
                        {
                            availableEntityTypes.Add(entityTypeInfo.ContextEntityOrWrapperType.FullName, entityTypeInfo.SemanticEntityName ?? entityTypeInfo.ContextEntityOrWrapperType.Name);
                        }
                    }
                }
            }

            // remove the entity types that will not be allowed in filtering anyway
            // but the entities that will be always allowed in filtering override the dynamic block
            IList<string> forbiddenEntityTypes = GetForbiddenEntityTypes(session).Distinct().ToList();
            notFilterableEntityTypes.ForEach(et => forbiddenEntityTypes.Remove(et));

            // remove all blocked
            forbiddenEntityTypes.ForEach(et => availableEntityTypes.Remove(et));

            return availableEntityTypes;
        }

        // artifact filtering needs some special handling, artifact specific types are defined via stereotypes not via entity types
        private static void InsertArtifactTypes(RiaSession session, System.Type contextType, string semanticEntity, Dictionary<string, string> availableEntityTypes)
        {
            // An artifact type without a global stereo type adds nothing.
            IStereoType stereoType = session.GetGlobalStereoTypeByType(contextType);
            if (stereoType == null)
            {
                return;
            }

            string fitlerTypeFullName = contextType.FullName;
            string tableName = contextType.FullName;

            // Only sub stereo types for the session's context get entries; the artifact type
            // itself gets none.
            ICollection<IStereoType> subTypes = stereoType.GetAllSubStereoTypesForContext(session, session.GetContext()).ToList();
            foreach (IStereoType subType in subTypes)
            {
                // Example: type Ns.Artifact with sub stereo type Risk gives the key
                // Ns.Artifact|Risk and the display name Risk.
                fitlerTypeFullName = string.Format("{0}|{1}", tableName, subType.Name);
                availableEntityTypes.Add(fitlerTypeFullName, subType.Name);
            }
        }

        public static IEnumerable<string> GetForbiddenEntityTypes(RiaSession session)
        {
            // Any other SessionInfo kind, or a missing NHibernate session, means nothing is
            // forbidden.
            SessionInfo sessionInfo = session.SessionInfo as SessionInfo;
            var nhSession = session.GetNHibernateSession();
            if (sessionInfo == null || nhSession == null)
            {
                return Enumerable.Empty<string>();
            }

            string pidCondition = string.Empty;
            if (sessionInfo.ProfileEntityId != null)
            {
                // With a profile set, its stereo types are forbidden in addition to those of
                // built-in profiles that have no organization and no project.
                pidCondition = "[Profile].ProfileID = :profileId OR ";
            }

            // NULLIF turns an empty ObjectiFType into NULL, so both empty and null types are
            // excluded.
            string query = $@"SELECT IStereoType.ObjectiFType FROM IStereoType INNER JOIN ProfileStereoType ON IStereoType.IStereoTypeID = ProfileStereoType.StereoTypeID INNER JOIN [Profile] ON [Profile].ProfileID = ProfileStereoType.ProfileID WHERE NULLIF(IStereoType.ObjectiFType, '') IS NOT NULL AND ({pidCondition}([Profile].IsBuildIn = 1 AND [Profile].OrganizationID is NULL AND [Profile].ProjectID is NULL));";

            var sqlQuery = nhSession.CreateSQLQuery(query);
            if (sessionInfo.ProfileEntityId != null)
            {
                // The parameter is bound only when the condition that names it has been added to
                // the query.
                sqlQuery.SetParameter("profileId", sessionInfo.ProfileEntityId.Id);
            }

            return sqlQuery.List<string>();
        }
    }
}
