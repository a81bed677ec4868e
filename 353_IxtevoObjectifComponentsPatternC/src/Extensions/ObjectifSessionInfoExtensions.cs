/*
 * Resolves the database, project and user entities whose ids are held in session info, querying
 * each through EntityService in the given session. A database user is required: a missing id or a
 * failed lookup both throw. Project user and user are optional, so a missing id returns null, but
 * an id that resolves to nothing still throws.
 */
using System;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions
{
    internal static class ObjectifSessionInfoExtensions
    {
        public static DatabaseUser GetDatabaseUser(this ObjectifSessionInfo sessionInfo, RiaSession session)
        {
            // A missing id throws before any query is made.
            var databaseUserEntityId = sessionInfo.DatabaseUserEntityId ?? throw new Exception("Database user is null.");
            var databaseUser = EntityService.QueryEntity<DatabaseUser>(session, databaseUserEntityId);
            return databaseUser ?? throw new Exception("Database user is not valid.");
        }

        public static ProjectUser GetProjectUser(this ObjectifSessionInfo sessionInfo, RiaSession session)
        {
            var projectUserEntityId = sessionInfo.ProjectUserEntityId;
            // No project user id means no project user, which is not an error.
            if (projectUserEntityId == null) { return null; }

            var projectUser = EntityService.QueryEntity<ProjectUser>(session, projectUserEntityId);
            // An id was given but matched no entity, so this is treated as an error.
            return projectUser ?? throw new Exception("Project user is not valid.");
        }

        public static User GetUser(this ObjectifSessionInfo sessionInfo, RiaSession session)
        {
            var userEntityId = sessionInfo.UserEntityId;
            // Like the project user, a missing id yields null while a failed lookup throws.
            if (userEntityId == null) { return null; }

            var user = EntityService.QueryEntity<User>(session, userEntityId);
            return user ?? throw new Exception("User is not valid.");
        }
    }
}
