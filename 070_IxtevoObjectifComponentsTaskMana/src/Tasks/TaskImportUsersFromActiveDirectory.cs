/*
 * Binds a task definition to the user-import operation of the database user service, in
 * organization context, reporting the task configuration's own id and supplying no input view
 * models. It enables an extended XML configuration whose default holds a domain, a group, an LDAP
 * user filter and a block of name/value default settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks
{
    public class TaskImportUsersFromActiveDirectory : ObjectifTaskBase
    {
        public override string Service => "Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.DatabaseUserService";

        public override string ServiceOperation => "ImportUsersFromActiveDirectory";

        /// <summary>
        /// Organization is the only context kind among these tasks that is neither Project nor All.
        /// </summary>
        public override TaskContextKind TaskContextKind => TaskContextKind.Organization;

        public override EntityId GetContextElementId(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return objectifTaskConfiguration.ObjectifTaskConfigurationId;
        }
        
        public override IEnumerable<ViewModel> GetInputViewModels(ObjectifTaskConfigurationData objectifTaskConfiguration)
        {
            return Enumerable.Empty<ViewModel>();
        }

        public override bool SupportsExtendedTaskConfigurationAsXml => true;

        /// <summary>
        /// The &amp;amp; is the XML escape for an ampersand, so once parsed the LDAP filter starts
        /// with (&amp; and requires both objectCategory=person and objectClass=user. The doubled
        /// backslashes in DefaultPath are C# escapes and become single ones in the string. Domain
        /// and group names start empty.
        /// </summary>
        public override string DefaultExtendedTaskConfigurationAsXml =>
            $"<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>{Environment.NewLine}"
            + $"<ObjectifTaskConfiguration>{Environment.NewLine}"
            + $"\t<ActiveDirectory>{Environment.NewLine}"
            + $"\t\t<ActiveDirectoryDomain Name = \"\" />  <!-- Uses current domain, if missing or empty -->{Environment.NewLine}"
            + $"\t\t<Group Name = \"\" /> <!-- overrides following Users-Filter if configured -->{Environment.NewLine}"
            + $"\t\t<Users Filter = \"(&amp;(objectCategory=person)(objectClass=user))\" />{Environment.NewLine}"
            + $"\t\t<DefaultSettings>{Environment.NewLine}"
            + $"\t\t\t<Setting Name = \"DefaultPath\" Value = \"C:\\ixteVo\\Products\" />{Environment.NewLine}"
            + $"\t\t\t<Setting Name = \"SetUserActive\" Value = \"true\" />{Environment.NewLine}"
            + $"\t\t\t<Setting Name = \"DefaultHourlyRate\" Value = \"0\" />{Environment.NewLine}"
            + $"\t\t\t<Setting Name = \"AvailabilityPerDay\" Value = \"480\" />{Environment.NewLine}"
            + $"\t\t</DefaultSettings>{Environment.NewLine}"
            + $"\t</ActiveDirectory>{Environment.NewLine}"
            + $"</ObjectifTaskConfiguration>";
    }
}
