using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension helpers for User: project lookup, product path and export/import rights.
    /// </summary>
    public static class UserExtension
    {
        /// <summary>
        /// Returns the ProjectUser related to the User object for the selected Project. Returns null if there is no match.
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ProjectUser GetProjectUser(this User entity, Project project)
        {
            // A null project returns null without touching ProjectUsers; otherwise the first
            // matching ProjectUser is returned.
            return project != null ? entity.ProjectUsers.FirstOrDefault(pu => pu.Project == project) : null;
        }

        /// <summary>
        /// The product name becomes a subfolder of the fixed base folder; an empty name, including
        /// the one returned when reading it fails, gives the "Products" subfolder instead.
        /// </summary>
        public static string GetDefaultProductPath()
        {
            var productName = GetProductName();

            var latestIxtevoPath = "C:\\ixteVo";

            if (!string.IsNullOrEmpty(productName))
            {
                latestIxtevoPath = System.IO.Path.Combine(latestIxtevoPath, productName);
            }
            else
            {
                latestIxtevoPath = System.IO.Path.Combine(latestIxtevoPath, "Products");
            }

            return latestIxtevoPath;
        }

        public static string GetProductName()
        {
            try
            {
                // Any failure reading the version info of the executing assembly is swallowed and
                // reported as an empty name.
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductName;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// gets the export/import rights of a user.
        /// If the setting of the user has an override, this setting will be returned.
        /// </summary>
        /// <param name="user"></param>
        /// <returns>rights</returns>
        public static ExportImportRights GetExportImportRights(this User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            if (user.OverrideExportImportRights)
            {
                return user.ExportImportRights;
            }
            return (user.DatabaseUser.ExportImportRights);
        }
    }
}
