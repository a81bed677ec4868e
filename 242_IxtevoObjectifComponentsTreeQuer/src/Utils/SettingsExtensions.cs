/*
 * Looks up a user's stored customized view type settings by view type UUID and wraps the result.
 */
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;

public static class SettingsExtensions
{
    /// <summary>
    /// Full name of the settings wrapper type, passed as the subtype name in the lookup.
    /// </summary>
    private static readonly string subtypeName = typeof(CustomizedViewTypeSettings).FullName;

    public static CustomizedViewTypeSettings GetCustomizedViewTypeSettings(this User user, RiaSession session, Guid customizedViewTypeUuid)
    {
        // The lookup compares the UUID as a string, so the Guid is converted with its default
        // ToString form.
        return GetCustomizedViewTypeSettings(user, session, customizedViewTypeUuid.ToString());
    }

    /// <summary>
    /// Returns null for a null user or session, or when no element matches. Otherwise it wraps the
    /// found domain element in a new CustomizedViewTypeSettings bound to the session.
    /// </summary>
    public static CustomizedViewTypeSettings GetCustomizedViewTypeSettings(this User user, RiaSession session, string customizedViewTypeUuid)
    {
        if (user == null || session == null)
        {
            return null;
        }

        IDomainElement setting = user.GetDomainElementInstanceWithStringPropertyFilter(session, subtypeName,
            nameof(CustomizedViewTypeSettings.CustomizedViewTypeUuid),
            customizedViewTypeUuid);

        if (setting == null)
        {
            return null;
        }

        return new CustomizedViewTypeSettings(session, setting);
    }
}
