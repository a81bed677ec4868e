/*
 * Builds the view data for an organization template: its stereotype hierarchy, whether any wizard
 * configuration exists, and the configuration items to ask the user for. The subtree is found with
 * prefix queries on HierarchicalOwnerId, which select template organizations and template projects
 * at or below the organization. At depth 1 the wizard configurations of those templates are
 * parsed. Their placeholders and property placeholders are merged by name, and each merged item
 * records the Uuids of every template that declares it. Project templates that request a start
 * date each add a request with a suggested start time. Writing back only saves the entity, and
 * CreateEntity attaches a new organization to its parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class OrganizationTemplateViewDataService : EntityViewDataServiceBase<OrganizationTemplateViewData, Organization>
    {
        protected override void CopyFromEntity(RiaSession session, OrganizationTemplateViewData resultViewData, object parentEntity,
            Organization sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // These empty defaults mean the lazy collections below are built from empty lists
            // whenever configuration is not expanded.
            IEnumerable<object> configurationPlaceholders = new List<object>();
            IEnumerable<object> configurationProjectStartDates = new List<object>();
            IEnumerable<object> configurationPropertyPlaceholders = new List<object>();
            // These counts are not changed below, so the depth-0 lazy collections are created with
            // a count of zero.
            long configurationPlaceholderChildCount = 0;
            long configurationProjectStartDateChildCount = 0;
            long configurationPropertyPlaceholderChildCount = 0;

            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                resultViewData.HasConfiguration = GetHasConfiguration(session, sourceEntity);
            }

            // Configuration is expanded only at depth 1 and only when HasConfiguration is true,
            // because expanding it parses every template in the subtree.
            if (depth == 1 && resultViewData.HasConfiguration)
            {
                // Item1 holds the merged placeholders and Item2 the merged property placeholders.
                var configurationPlaceholdersAndProperties = InitPlaceholdersAndProperties(session, resultViewData, sourceEntity);
                configurationPlaceholders = configurationPlaceholdersAndProperties.Item1;
                configurationPropertyPlaceholders = configurationPlaceholdersAndProperties.Item2;
                configurationProjectStartDates = InitProjectStartDates(session, sourceEntity);
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;

                // A loaded organization takes its owner id from its own Owner, while a missing
                // source entity falls back to the parent entity passed in.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }

            // Depth 0 uses the overload taking a child count, and other depths pass the depth and
            // filter to the factory instead.
            if (depth == 0)
            {
                resultViewData.Placeholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPlaceholderViewData>(session, configurationPlaceholderChildCount, configurationPlaceholders);
                resultViewData.ProjectStartDates = ViewDataServiceFactory.QueryLazyViewDataCollection<ProjectStartDateViewData>(session, configurationProjectStartDateChildCount, configurationProjectStartDates);
                resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPropertyViewData>(session, configurationPropertyPlaceholderChildCount, configurationPropertyPlaceholders);
            }
            else
            {
                resultViewData.Placeholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPlaceholderViewData>(session, configurationPlaceholders, depth, filter);
                resultViewData.ProjectStartDates = ViewDataServiceFactory.QueryLazyViewDataCollection<ProjectStartDateViewData>(session, configurationProjectStartDates, depth, filter);
                resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPropertyViewData>(session, configurationPropertyPlaceholders, depth, filter);
            }
        }

        private bool GetHasConfiguration(RiaSession session, Organization sourceEntity)
        {
            // The checks run from cheapest to dearest: the organization's own configuration, then
            // template organizations in the subtree, then template projects. Each later step runs
            // a query only if the earlier ones found nothing non-blank.
            if (!string.IsNullOrWhiteSpace(sourceEntity.OrgWizardConfiguration))
            {
                return true;
            }

            var organizationTemplates = GetOrganizationTemplates(session, sourceEntity);

            if (organizationTemplates.Any(o => !string.IsNullOrWhiteSpace(o.OrgWizardConfiguration)))
            {
                return true;
            }

            var projectTemplates = GetProjectTemplates(session, sourceEntity);

            return projectTemplates.Any(p => !string.IsNullOrWhiteSpace(p.ProjectWizardConfiguration));
        }

        private IEnumerable<object> InitProjectStartDates(RiaSession session, Organization sourceEntity)
        {
            IList<ConfigurationProjectStartDateRequest> configurationProjectStartDates = new List<ConfigurationProjectStartDateRequest>();
            IList<Project> projectTemplates = GetProjectTemplates(session, sourceEntity);
            var now = DateTime.Now;
            // The suggestion is 08:00 local time today, so a call at 14:35 suggests 08:00 of the
            // same day even though that time has passed.
            var suggestedProjectStartDate = new DateTime(now.Year, now.Month, now.Day, 8, 0, 0);

            // Only project templates with a non-blank configuration are asked whether they request
            // a start date; each one that does adds one request.
            foreach (var projectTemplate in projectTemplates.Where(p => !string.IsNullOrWhiteSpace(p.ProjectWizardConfiguration)))
            {
                if (TemplateConfigurationService.RequestsStartDate(projectTemplate.ProjectWizardConfiguration, true))
                {
                    configurationProjectStartDates.Add(new ConfigurationProjectStartDateRequest
                    {
                        ProjectEntityId = EntityService.GetEntityId(session, projectTemplate),
                        ProjectName = projectTemplate.Name,
                        ProjectUuid = projectTemplate.Uuid,
                        StartDate = suggestedProjectStartDate
                    });
                }
            }

            return configurationProjectStartDates;
        }

        private Tuple<IList<ConfigurationPlaceholder>, IList<ConfigurationProperty>> InitPlaceholdersAndProperties(RiaSession session, OrganizationTemplateViewData resultViewData, Organization sourceEntity)
        {
            // Both dictionaries are keyed by name, so the first template to declare a name
            // supplies the kept object, and later templates only add their Uuid to it.
            // Organization templates run before project templates. An owner's id is a prefix of
            // its descendants' ids, so sorting places owners before their descendants.
            var placholderDictionary = new Dictionary<string, ConfigurationPlaceholder>();
            var propertyTypeDictionary = new Dictionary<string, ConfigurationProperty>();
            foreach (var organizationTemplate in GetOrganizationTemplates(session, sourceEntity).OrderBy(o => o.HierarchicalOwnerId))
            {
                // The flag is false for organization configurations and true for project
                // configurations, matching the call in the project loop below.
                var configurationService = new TemplateConfigurationService(organizationTemplate.OrgWizardConfiguration, false);
                configurationService.InitConfigurationData();

                InitContextPlaceholders(organizationTemplate.Uuid, placholderDictionary, configurationService);
            }

            foreach (var projectTemplate in GetProjectTemplates(session, sourceEntity).OrderBy(o => o.HierarchicalOwnerId))
            {
                var configurationService = new TemplateConfigurationService(projectTemplate.ProjectWizardConfiguration, true);
                configurationService.InitConfigurationData();

                InitContextPlaceholders(projectTemplate.Uuid, placholderDictionary, configurationService);
                InitContextPropertyPlaceholders(projectTemplate, propertyTypeDictionary, configurationService);
            }

            return new Tuple<IList<ConfigurationPlaceholder>, IList<ConfigurationProperty>>(placholderDictionary.Values.ToList(), propertyTypeDictionary.Values.ToList());
        }

        private void InitContextPlaceholders(Guid contextUuid, IDictionary<string, ConfigurationPlaceholder> configurationPlaceholders, TemplateConfigurationService service)
        {
            foreach (var placeholder in service.Placeholders)
            {
                var configurationPlaceholder = ProjectTemplateViewDataService.InitPlaceholderConfiguration(placeholder);

                // If two templates both declare a placeholder named "Customer", the result is one
                // entry whose context list holds both templates' Uuids.
                if (configurationPlaceholders.TryGetValue(configurationPlaceholder.Name, out var foundConfigurationPlaceholder))
                {
                    foundConfigurationPlaceholder.ContextOrganizationOrProjectsUuids.Add(contextUuid);
                }
                else
                {
                    configurationPlaceholder.ContextOrganizationOrProjectsUuids.Add(contextUuid);
                    configurationPlaceholders.Add(configurationPlaceholder.Name, configurationPlaceholder);
                }
            }
        }

        private void InitContextPropertyPlaceholders(Project contextProject, IDictionary<string, ConfigurationProperty> configurationProperties, TemplateConfigurationService service)
        {
            // The project's property types are resolved once per project, and placeholders that
            // TryInitConfigurationProperty cannot resolve against them are skipped.
            var propertyNamesToPropertyTypes = contextProject.StereoType.GetAllPropertyTypes(contextProject);

            foreach (var placeholder in service.Properties)
            {
                if (ProjectTemplateViewDataService.TryInitConfigurationProperty(contextProject, propertyNamesToPropertyTypes, placeholder, out var configurationProperty))
                {
                    if (configurationProperties.TryGetValue(configurationProperty.Name, out var foundConfigurationProperty))
                    {
                        foundConfigurationProperty.ContextOrganizationOrProjectsUuids.Add(contextProject.Uuid);
                    }
                    else
                    {
                        // A new property already holds its own project's Uuid in its context
                        // list (TryInitConfigurationProperty adds it), as new placeholders do in InitContextPlaceholders.
                        configurationProperties[configurationProperty.Name] = configurationProperty;
                    }
                }
            }
        }

        private IList<Organization> GetOrganizationTemplates(RiaSession session, Organization sourceEntity)
        {
            ICriteria criteria = session.GetNHibernateSession().CreateCriteria<Organization>();
            // The prefix match includes the organization itself and every entity whose
            // HierarchicalOwnerId begins with its id.
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", sourceEntity.HierarchicalOwnerId + "%"));
            // Only template organizations are returned; ordinary organizations in the subtree are
            // excluded.
            criteria.Add(Restrictions.Like("OrganizationKind", OrganizationKind.TemplateOrganization));
            return criteria.List<Organization>();
        }

        private IList<Project> GetProjectTemplates(RiaSession session, Organization sourceEntity)
        {
            ICriteria criteria = session.GetNHibernateSession().CreateCriteria<Project>();
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", sourceEntity.HierarchicalOwnerId + "%"));
            // Only template projects are returned, using the same subtree prefix as
            // GetOrganizationTemplates.
            criteria.Add(Restrictions.Like("ProjectKind", ProjectKind.TemplateProject));
            return criteria.List<Project>();
        }

        protected override void CopyToEntity(RiaSession session, Organization targetEntity, OrganizationTemplateViewData sourceViewData)
        {
            // No view-data fields are copied back; the entity is only saved or updated as it
            // stands.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is null or none of the handled kinds. A wrapper is
        /// unwrapped and handled recursively.
        /// </summary>
        protected override Organization CreateEntity(RiaSession session, object parentEntity)
        {
            Organization newOrganization = null;

            if (parentEntity is Organization parentOrganization)
            {
                // A parent organization makes the new organization its child through
                // ParentOrganization.
                newOrganization = new Organization();
                newOrganization.ParentOrganization = parentOrganization;
            }
            else if (parentEntity is IElement parentElement)
            {
                newOrganization = new Organization();
                // Any other element parent takes the new organization into its owned elements.
                parentElement.AddItemToOwnedElements(newOrganization);
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks, so nested wrappers are
                // unwrapped one level per call.
                newOrganization = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newOrganization;
        }

    }
}
