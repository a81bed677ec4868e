/*
 * Turns a project template revision into view data for the project wizard: its name, stereotype
 * hierarchy, revision point time and description, and, when a wizard configuration exists, its
 * placeholders and configurable properties. The configuration is parsed only when depth is exactly
 * 1, using helpers on ProjectTemplateViewDataService that set up the configuration service and
 * placeholders. A private helper matches each configured property against the stereotype's
 * property types by name and keeps only the types it can present, seeding each from the revision's
 * current value and the configured default. Both collections are then handed to the view-data
 * factory as lazy collections, with zero counts at depth 0.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageServices;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
    public class ProjectTemplateRevisionViewDataService : RevisionViewDataServiceBase<ProjectTemplateRevisionViewData, ProjectRevision>
    {
        protected override void CopyFromEntityRevision(RiaSession session, ProjectTemplateRevisionViewData resultViewData, object parentEntity, ProjectRevision sourceEntity, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            int childDepth = Math.Max(0, depth - 1);

            //initialized to be empty
            IEnumerable<object> placeholders = new List<object>();
            // These stay empty unless the depth-1 configuration branch runs, so every other depth
            // yields empty placeholder collections.
            IEnumerable<object> propertyPlaceholders = new List<object>();
            int placeholderChildCount = 0;
            long propertyPlaceholderChildCount = 0;

            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                // A configuration counts as present only if the wizard configuration string is
                // non-blank; whitespace alone gives false.
                resultViewData.HasConfiguration = !string.IsNullOrWhiteSpace(sourceEntity.ProjectWizardConfiguration);

                // The revision point is loaded by an id built from the revision's point id as a
                // string with 0 as the last argument; if it is missing, date and description stay
                // unset.
                RevisionPoint projectRevisionPoint = EntityService.QueryEntity<RevisionPoint>(session, new EntityId(typeof(RevisionPoint), sourceEntity.IElementRevisionPointId.ToString(), 0));
                if (projectRevisionPoint != null)
                {
                    resultViewData.RevisionDateTime = projectRevisionPoint.Time;
                    resultViewData.RevisionDescription = projectRevisionPoint.Description;
                }
            }
            // Parsing the configuration is limited to depth 1, so shallower or deeper loads skip
            // the parse and the property scan.
            if (depth == 1 && resultViewData.HasConfiguration)
            {
                TemplateConfigurationService templateConfigurationService = ProjectTemplateViewDataService.InitConfigurationService(sourceEntity.ProjectWizardConfiguration);
                ConfigurationData configurationData = ProjectTemplateViewDataService.InitConfigurationDataAndPlaceholders(templateConfigurationService);

                placeholders = configurationData.Placeholders;
                propertyPlaceholders = GetPlaceholderProperties(sourceEntity, templateConfigurationService);
                // The start date is requested only when the configuration asks for it and the
                // revision has at least one root activity; with zero root activities it is false
                // even if the configuration asks.
                resultViewData.RequestStartDate = configurationData.RequestStartDate && sourceEntity.RootActivities.Count > 0;
                resultViewData.StartDate = configurationData.StartDate;
            }

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId vdOuid = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, vdOuid);
                }

                resultViewData.Name = sourceEntity.Name;
            }

            // At depth 0 the lists are always the empty ones and the counts 0, so both lazy
            // collections are created with a count of 0 and no items.
            if (depth == 0)
            {
                resultViewData.Placeholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPlaceholderViewData>(session, placeholderChildCount, placeholders);
                resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPropertyViewData>(session, propertyPlaceholderChildCount, propertyPlaceholders);
            }
            else
            {
                // Depth is passed through unchanged here; only at depth 1 do the lists hold
                // anything.
                resultViewData.Placeholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPlaceholderViewData>(session, placeholders, depth, filter);
                resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPropertyViewData>(session, propertyPlaceholders, depth, filter);
            }
        }

        /// <summary>
        /// For example, configured properties A on a string type, B on a non-plain large text type
        /// and C not on the stereotype give a list holding only A.
        /// </summary>
        private IEnumerable<object> GetPlaceholderProperties(ProjectRevision projectRevision, TemplateConfigurationService service)
        {
            IList<ConfigurationProperty> configurationProperties = new List<ConfigurationProperty>();

            // A null revision yields an empty list rather than an exception.
            if (projectRevision == null)
            {
                return configurationProperties;
            }

            // The map is keyed by property name and is looked up with each configured property's
            // name.
            IDictionary<string, IPropertyTypeRevision> propertyTypeMap = projectRevision.StereoType.GetAllPropertyTypes(projectRevision);
            foreach (TemplateConfigurationPropertyInfo templateConfigurationPropertyInfo in service.Properties)
            {
                // Configured properties with no matching property type on the stereotype are
                // dropped.
                if (!propertyTypeMap.TryGetValue(templateConfigurationPropertyInfo.PropertyName, out IPropertyTypeRevision curPropertyTypeRevision))
                {
                    continue;
                }

                // continue in the switch cases skips to the next configured property, so an item
                // is added only where a case adds it explicitly.
                ConfigurationProperty configurationProperty = ProjectTemplateViewDataService.InitConfigurationProperty(templateConfigurationPropertyInfo);

                switch (curPropertyTypeRevision.Type)
                {
                    case PropertyTypeType.PTT_LARGESTRINGPROPERTY:
                        {
                            // Large text is offered only in plain-text format; any other format
                            // drops the property.
                            if (curPropertyTypeRevision.LargeTextFormat != LargeTextFormat.PlainText)
                            {
                                continue;
                            }

                            configurationProperty.ProcessLargeStringProperty(projectRevision.GetPropertyValueAsString(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                            configurationProperties.Add(configurationProperty);
                            continue;
                        }
                    case PropertyTypeType.PTT_STRINGPROPERTY:
                        configurationProperty.ProcessStringProperty(projectRevision.GetPropertyValueAsString(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                        configurationProperties.Add(configurationProperty);
                        continue;
                    case PropertyTypeType.PTT_LINKPROPERTY:
                        configurationProperty.ProcessLinkProperty(projectRevision.GetPropertyValueAsString(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                        configurationProperties.Add(configurationProperty);
                        continue;
                    case PropertyTypeType.PTT_BOOLEANPROPERTY:
                        configurationProperty.ProcessBoolProperty(projectRevision.GetPropertyValueAsBool(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                        configurationProperties.Add(configurationProperty);
                        continue;
                    case PropertyTypeType.PTT_NUMERICPROPERTY:
                        configurationProperty.ProcessLongProperty(projectRevision.GetPropertyValueAsLong(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                        configurationProperties.Add(configurationProperty);
                        continue;
                    case PropertyTypeType.PTT_DOUBLEPROPERTY:
                        configurationProperty.ProcessDoubleProperty(projectRevision.GetPropertyValueAsDouble(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                        configurationProperties.Add(configurationProperty);
                        continue;
                    case PropertyTypeType.PTT_DATEPROPERTY:
                    case PropertyTypeType.PTT_DATETIMEPROPERTY:
                        // Date and date-time share this path; the flag is true only for date-time
                        // types.
                        configurationProperty.ProcessDateTimeProperty(projectRevision.GetPropertyValueAsDateTime(templateConfigurationPropertyInfo.PropertyName, projectRevision), curPropertyTypeRevision.Type == PropertyTypeType.PTT_DATETIMEPROPERTY, templateConfigurationPropertyInfo.Default);
                        configurationProperties.Add(configurationProperty);
                        continue;
                    case PropertyTypeType.PTT_ENUMPROPERTY:
                        // Enum types leave the switch here to be handled after it, where their
                        // allowed values are needed.
                        break;
                    default:
                        // Property types not listed above are not offered in the wizard.
                        continue;
                }

                // An enum type that doesn't expose its value list is dropped, as its choices can't
                // be built.
                if (!(curPropertyTypeRevision is IEnumPropertyTypeRevision propertyTypeRevision))
                {
                    continue;
                }

                // The choices are the names of the enum's values, in the order the type returns
                // them.
                configurationProperty.ProcessEnumProperty(propertyTypeRevision.Values.Select(i => i.Name).ToList(), projectRevision.GetPropertyValueAsString(templateConfigurationPropertyInfo.PropertyName, projectRevision), templateConfigurationPropertyInfo.Default);
                configurationProperties.Add(configurationProperty);
            }

            return configurationProperties;
        }
    }
}
