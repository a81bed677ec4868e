using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions
{
    /// <summary>
    /// Extension methods for Entity <see cref="GlobalSettingGroup"/>
    /// </summary>
    public static class GlobalSettingGroupExtension
    {
        /// <summary>
        /// Gets the global setting group of the current Ria Session.
        /// </summary>
        /// <param name="session">Ria Session.</param>
        /// <param name="settingGroupName">Name of setting group.</param>
        public static GlobalSettingGroup GetGlobalSettingGroup(this RiaSession session, string settingGroupName)
        {
            // Loads every global setting group and filters in memory; returns null when no group
            // has the name, and the first match if names repeat.
            GlobalSettingGroup globalSettingGroup = session
                .GetNHibernateSession()
                .CreateCriteria<GlobalSettingGroup>()
                .List<GlobalSettingGroup>()
                .FirstOrDefault(g => g.Name == settingGroupName);

            return globalSettingGroup;
        }
    }
}
