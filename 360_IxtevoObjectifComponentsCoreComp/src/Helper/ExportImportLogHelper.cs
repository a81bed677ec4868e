/*
 * Builds one-line text for export and import log entries. It produces a sentence naming the user,
 * the action and the context, plus comma-separated Key=Value summaries of an element or an element
 * revision. Both summary methods try to compute a dot-separated qualified path. The root type of
 * that path depends on whether the context is an Organization, and the Path part is dropped when
 * the lookup fails or gives nothing. The display type comes from GetEntityOrDomainEntityType,
 * which cuts a domain, dependency or diagram subtype name down to its last dot-separated segment
 * and otherwise uses the plain entity type name.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper
{
    public static class ExportImportLogHelper
    {
        public static string GetContextActionInfo(string action, DatabaseUser databaseUser, IElement contextProjectOrOrganization)
        {
            // A null user still produces a sentence, with empty quotes where the login would be.
            string userInfo = databaseUser != null ? databaseUser.Login : string.Empty;

            // Any context that is not a Project is labelled organization. Example: action "export"
            // by login admin in project Alpha gives "User 'admin' executes export in 'Alpha'
            // project". With a null context the sentence ends right after the action.
            string contextInfo = contextProjectOrOrganization == null ? string.Empty :
                                                                        string.Format(" in '{0}' {1}", contextProjectOrOrganization.Name, contextProjectOrOrganization is Project ? "project" : "organization");

            return string.Format("User '{0}' executes {1}{2}", userInfo, action, contextInfo);
        }

        public static string GetEntityInfo(this IElement entity, IElement contextProjectOrOrganization)
        {
            // A null element yields null instead of a summary; without this check,
            // GetEntityOrDomainEntityType would dereference it.
            if (entity == null)
                return null;

            string qualifiedName = null;
            try
            {
                // Only an Organization context uses the Organization-rooted overload; a Project,
                // other or null context uses the plain overload. Any exception is swallowed, which
                // leaves qualifiedName null and simply omits the Path part.
                qualifiedName = contextProjectOrOrganization is Organization ? entity.GetQualifiedTechnicalName<Organization>(".") :
                                                                               entity.GetQualifiedTechnicalName(".");
            }
            catch
            {
            }
            string type = GetEntityOrDomainEntityType(entity);
            string pathInfo = string.IsNullOrEmpty(qualifiedName) ? "" : string.Format(",Path={0}", qualifiedName);
            // Example result:
            // Name=Req1,EntityType=Requirement,Id=42,Version=3,Uuid=<uuid>,Ouid=<ouid>,Path=Root.Pkg.Req1,
            // with no spaces after the commas.
            string result = string.Format("Name={0},EntityType={1},Id={2},Version={3},Uuid={4},Ouid={5}{6}", entity.Name, type, entity.Id, entity.Version, entity.Uuid, entity.Ouid, pathInfo);
            return result;
        }

        public static string GetRevisionInfo(RiaSession session, IElementRevision revisionInstance, IElement contextProjectOrOrganization)
        {
            if (revisionInstance == null)
                return null;

            string qualifiedName = null;
            try
            {
                // Any context other than Organization, including null, resolves the path against
                // ProjectRevision. As for elements, a failure just leaves the path out.
                qualifiedName = contextProjectOrOrganization is Organization ? revisionInstance.GetQualifiedTechnicalName<OrganizationRevision>(".") :
                                                                               revisionInstance.GetQualifiedTechnicalName<ProjectRevision>(".");
            }
            catch
            {
            }
            string type = GetEntityOrDomainEntityType(revisionInstance);
            string pathInfo = string.IsNullOrEmpty(qualifiedName) ? "" : string.Format(",Path={0}", qualifiedName);
            // Unlike the element summary there is no Id; the revision reports ElementVersion and
            // its ContextRevisionPointId instead.
            string result = string.Format("Name={0},EntityType={1},Version={2},Uuid={3},Ouid={4},RevisionPoint={5}{6}", revisionInstance.Name, type, revisionInstance.ElementVersion, revisionInstance.Uuid, revisionInstance.Ouid, revisionInstance.ContextRevisionPointId, pathInfo);
            return result;
        }

        public static string GetEntityOrDomainEntityType(this IElement entity)
        {
            string domainSubtypename = null;

            // The checks run in order, and the first matching interface supplies the subtype name.
            // An element matching none keeps a null subtype and gets its EntityTypeName. A null
            // entity passes every check and then throws on EntityTypeName.
            if (entity is IDomainElement)
            {
                domainSubtypename = (entity as IDomainElement).SubtypeName;
            }
            else if (entity is IDomainDependency)
            {
                domainSubtypename = (entity as IDomainDependency).SubtypeName;
            }
            else if (entity is IDiagramElement)
            {
                domainSubtypename = (entity as IDiagramElement).SubtypeName;
            }

            return GetEntityOrDomainEntityTypeName(entity.EntityTypeName, domainSubtypename);
        }

        public static string GetEntityOrDomainEntityType(this IElementRevision entity)
        {
            string domainSubtypename = null;

            // Uses the same first-match order as the IElement overload, applied to the revision
            // interfaces.
            if (entity is IDomainElementRevision)
            {
                domainSubtypename = (entity as IDomainElementRevision).SubtypeName;
            }
            else if (entity is IDomainDependencyRevision)
            {
                domainSubtypename = (entity as IDomainDependencyRevision).SubtypeName;
            }
            else if (entity is IDiagramElementRevision)
            {
                domainSubtypename = (entity as IDiagramElementRevision).SubtypeName;
            }

            return GetEntityOrDomainEntityTypeName(entity.EntityTypeName, domainSubtypename);
        }

        private static string GetEntityOrDomainEntityTypeName(string entityTypeName, string domainSubtypeName)
        {
            // Without a usable subtype name, the entity type name is reported as is.
            if (string.IsNullOrWhiteSpace(domainSubtypeName))
                return entityTypeName;

            int lastIndex = domainSubtypeName.LastIndexOf(".");
            // A value below 1 covers both no dot (-1) and a leading dot (0), and in both cases the
            // subtype is ignored. Example: "Domain.Models.Requirement" has its last dot at index
            // 13, so "Requirement" is returned.
            if (lastIndex < 1)
                return entityTypeName;

            try
            {
                return domainSubtypeName.Substring(lastIndex + 1);
            }
            catch (Exception)
            {
                return entityTypeName;
            }
        }
    }
}
