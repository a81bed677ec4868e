/*
 * Maps a template project to the view data used to choose and configure a template, and maps
 * changes back. Reading collects the stereotype hierarchy and the published revisions, highest
 * point first. At depth 1, for a project with a wizard configuration, the same call also parses
 * that configuration into placeholders, property placeholders and start-date settings.
 * Placeholders come from the configuration's list, one per name. Property placeholders pair each
 * configured property with the project's property type and current value, and only supported types
 * are kept. Saving checks the entity version and copies only the name.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas.Import;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
{
  public class ProjectTemplateViewDataService : EntityViewDataServiceBase<ProjectTemplateViewData, Project>
  {
    protected override void CopyFromEntity(RiaSession session, ProjectTemplateViewData resultViewData, object parentEntity, Project sourceEntity,
      Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
    {
      IEnumerable<object> placeholders = new List<object>();
      IEnumerable<ProjectRevision> publishedRevisions = new List<ProjectRevision>();
      IEnumerable<object> propertyPlaceholders = new List<object>();
      int placeholderLoadCount = 0;
      long propertyPlaceholderCount = 0;

      if (sourceEntity != null)
      {
        resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
        resultViewData.HasConfiguration = !string.IsNullOrWhiteSpace(sourceEntity.ProjectWizardConfiguration);
        // The fixed window is wide enough to take in every published revision. Sorting by
        // descending point id puts the highest point first, so ids 3, 7, 5 come out as 7, 5, 3.
        publishedRevisions = sourceEntity.GetPublishedRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1))
          .OrderByDescending((pr) => pr.ProjectRevisionPointId);
      }

      // to reduce server call put the initialization of placeholders and properties here to prevent another call to the server
      if (depth == 1 && resultViewData.HasConfiguration)
      {
        // A configuration counts only when its text is not null, empty or whitespace. The one
        // parsed service feeds both the placeholder list and the property list.
        TemplateConfigurationService configurationService = InitConfigurationService(sourceEntity.ProjectWizardConfiguration);
        ConfigurationData configurationData = InitConfigurationDataAndPlaceholders(configurationService);
        placeholders = configurationData.Placeholders;
        propertyPlaceholders = GetPlaceholderProperties(sourceEntity, configurationService);
        // A start date is requested only when the configuration asks for one and the project has
        // at least one root activity. With no root activities it stays false.
        resultViewData.RequestStartDate = configurationData.RequestStartDate && sourceEntity.RootActivities.Count > 0;
        resultViewData.StartDate = configurationData.StartDate;
      }
      // end of initialization for placeholders and properties

      if (sourceEntity != null)
      {
        if (depth == 1)
        {
          EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
          GetGrandChildCounts(session, entityId);
        }

        resultViewData.Name = sourceEntity.Name;

        if (sourceEntity.Owner != null)
        {
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
        }
      }
      else
      {
        if (parentEntity != null)
        {
          // template is created in a new top-level organization for which there is no sourceEntity yet at this point
          resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }
      }

      // Revisions are converted at every depth. Without a source entity the list is empty.
      resultViewData.ProjectTemplateRevisions = ViewDataServiceFactory.QueryViewDataCollection<ProjectTemplateRevisionViewData>(
        session, publishedRevisions, depth, filter);

      // At depth 0 both placeholder collections are built from a load count and the item list. At
      // other depths they are built from the item list together with the depth and filter.
      if (depth == 0)
      {
        resultViewData.Placeholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPlaceholderViewData>(
          session, placeholderLoadCount, placeholders);
        resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPropertyViewData>(
          session, propertyPlaceholderCount, propertyPlaceholders);
      }
      else
      {
        resultViewData.Placeholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPlaceholderViewData>(
          session, placeholders, depth, filter);
        resultViewData.PropertyPlaceholders = ViewDataServiceFactory.QueryLazyViewDataCollection<ConfigurationPropertyViewData>(
          session, propertyPlaceholders, depth, filter);
      }
    }

    protected override void CopyToEntity(RiaSession session, Project targetEntity, ProjectTemplateViewData sourceViewData)
    {
      // If the entity's current version differs from the version carried in the view data, the
      // save is rejected as an entity version conflict before any field is changed.
      if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
      {
        throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
      }

      // Only the name is written back; every other view data field is ignored on save.
      targetEntity.Name = sourceViewData.Name;
      session.SaveOrUpdate(targetEntity);
    }

    protected override Project CreateEntity(RiaSession session, object parentEntity)
    {
      Project targetEntity = null;

      // Uses the same rules as the assignable-users service. An organization becomes the parent
      // organization, an element takes the project into its owned elements, and a wrapper is
      // unwrapped and retried. Any other parent gives null.
      if (parentEntity is Organization)
      {
        Organization parentOrganization = (Organization)parentEntity;
        targetEntity = new Project();
        targetEntity.ParentOrganization = parentOrganization;
      }
      else if (parentEntity is IElement)
      {
        IElement parentDomainElement = (IElement)parentEntity;
        targetEntity = new Project();
        parentDomainElement.AddItemToOwnedElements(targetEntity);
      }
      else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
      {
        targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
      }

      return targetEntity;
    }

    /// <summary>
    /// Parses the wizard configuration text and runs InitConfigurationData before returning the
    /// service. Callers then read its placeholders, properties and start-date flag.
    /// </summary>
    internal static TemplateConfigurationService InitConfigurationService(string projectWizardConfiguration)
    {
        TemplateConfigurationService configurationService = new TemplateConfigurationService(projectWizardConfiguration, true);
        configurationService.InitConfigurationData();
        return configurationService;
    }

    /// <summary>
    /// Copies the request-start-date flag first, then adds placeholders from the service's
    /// placeholder list.
    /// </summary>
    internal static ConfigurationData InitConfigurationDataAndPlaceholders(TemplateConfigurationService templateConfigurationService)
    {
      ConfigurationData configurationData = new ConfigurationData { RequestStartDate = templateConfigurationService.RequestStartDate };
      ProcessPlaceholders(configurationData, templateConfigurationService);
      return configurationData;
    }

    private static void ProcessPlaceholders(ConfigurationData configurationData, TemplateConfigurationService templateConfigurationService)
    {
      // When two entries share a name, the first in list order is kept and later ones are skipped,
      // so A, B, A yields A, B.
      foreach (TemplateConfigurationPlaceholderInfo placeholderInfo in templateConfigurationService.Placeholders)
      {
        if (!configurationData.ContainsPlaceholder(placeholderInfo.Name))
        {
          AddPlaceholderProperty(configurationData, placeholderInfo);
        }
      }
    }

    private static void AddPlaceholderProperty(ConfigurationData configurationData, TemplateConfigurationPlaceholderInfo placeholderInfo)
    {
      ConfigurationPlaceholder placeholder = InitPlaceholderConfiguration(placeholderInfo);
      configurationData.TryAddPlaceholder(placeholder);
    }

    /// <summary>
    /// Each placeholder starts with an empty replacement name and a request for a replacement. Its
    /// position, name, question and tooltip are taken from the info.
    /// </summary>
    internal static ConfigurationPlaceholder InitPlaceholderConfiguration(TemplateConfigurationPlaceholderInfo placeholderInfo)
    {
      ConfigurationPlaceholder placeholder = new ConfigurationPlaceholder
      {
        Position = placeholderInfo.Position,
        Name = placeholderInfo.Name,
        ReplacementName = string.Empty,
        RequestReplacement = true,
        Question = placeholderInfo.Question,
        ToolTip = placeholderInfo.ToolTip,
      };

      return placeholder;
    }

    /// <summary>
    /// Returns an empty list for a null project. Otherwise the project's stereotype supplies all
    /// property types by name, and each configured property is kept, in configuration order, only
    /// when it can be mapped.
    /// </summary>
    private IList<ConfigurationProperty> GetPlaceholderProperties(Project contextProject, TemplateConfigurationService templateConfigurationService)
    {
      IList<ConfigurationProperty> placeholderProperties = new List<ConfigurationProperty>();

      if (contextProject == null)
      {
        return placeholderProperties;
      }

      IDictionary<string, IPropertyType> contextProperties = contextProject.StereoType.GetAllPropertyTypes(contextProject);

      foreach (TemplateConfigurationPropertyInfo templateConfigurationProperty in templateConfigurationService.Properties)
      {
        ConfigurationProperty configurationProperty;
        
        if (TryInitConfigurationProperty(contextProject, contextProperties, templateConfigurationProperty, out configurationProperty))
        {
          placeholderProperties.Add(configurationProperty);
        }
      }

      return placeholderProperties;
    }

    /// <summary>
    /// The out value is assigned before any check, so it is set even when false is returned, and
    /// callers should use it only on true. A property is rejected when its name is not among the
    /// available types, when it is a large string not in plain-text format, when it is an enum type
    /// without enum values, or when its type has no case here. Each accepted kind reads the
    /// project's current value in the matching type and combines it with the configured default.
    /// </summary>
    internal static bool TryInitConfigurationProperty(Project contextProject, IDictionary<string, IPropertyType> availablePropertyTypes,
      TemplateConfigurationPropertyInfo templateConfigurationProperty, out ConfigurationProperty configurationProperty)
    {
      configurationProperty = InitConfigurationProperty(templateConfigurationProperty);
      configurationProperty.ContextOrganizationOrProjectsUuids.Add(contextProject.Uuid);
      IPropertyType propertyType;

      if (!availablePropertyTypes.TryGetValue(templateConfigurationProperty.PropertyName, out propertyType))
      {
        return false;
      }

      configurationProperty.ContextOrganizationOrProjectsUuids.Add(contextProject.Uuid);

      switch (propertyType.Type)
      {
        case PropertyTypeType.PTT_LARGESTRINGPROPERTY :
          if (propertyType.LargeTextFormat == LargeTextFormat.PlainText)
          {
            configurationProperty.ProcessLargeStringProperty(contextProject.GetPropertyValueAsString(templateConfigurationProperty.PropertyName, contextProject),
              templateConfigurationProperty.Default);
            return true;
          }

          return false;

        case PropertyTypeType.PTT_STRINGPROPERTY :
          configurationProperty.ProcessStringProperty(contextProject.GetPropertyValueAsString(templateConfigurationProperty.PropertyName, contextProject),
            templateConfigurationProperty.Default);
          return true;

        case PropertyTypeType.PTT_LINKPROPERTY :
          configurationProperty.ProcessLinkProperty(contextProject.GetPropertyValueAsString(templateConfigurationProperty.PropertyName, contextProject),
            templateConfigurationProperty.Default);
          return true;

        case PropertyTypeType.PTT_BOOLEANPROPERTY :
          configurationProperty.ProcessBoolProperty(contextProject.GetPropertyValueAsBool(templateConfigurationProperty.PropertyName, contextProject),
            templateConfigurationProperty.Default);
          return true;

        case PropertyTypeType.PTT_NUMERICPROPERTY :
          configurationProperty.ProcessLongProperty(contextProject.GetPropertyValueAsLong(templateConfigurationProperty.PropertyName, contextProject),
            templateConfigurationProperty.Default);
          return true;

        case PropertyTypeType.PTT_DOUBLEPROPERTY :
          configurationProperty.ProcessDoubleProperty(contextProject.GetPropertyValueAsDouble(templateConfigurationProperty.PropertyName, contextProject),
            templateConfigurationProperty.Default);
          return true;

        case PropertyTypeType.PTT_DATEPROPERTY :
        case PropertyTypeType.PTT_DATETIMEPROPERTY :
          // Date and date-time share one path. The flag is true only for date-time and tells
          // ProcessDateTimeProperty which of the two it is handling.
          configurationProperty.ProcessDateTimeProperty(contextProject.GetPropertyValueAsDateTime(templateConfigurationProperty.PropertyName, contextProject),
            propertyType.Type == PropertyTypeType.PTT_DATETIMEPROPERTY, templateConfigurationProperty.Default);
          return true;

        case PropertyTypeType.PTT_ENUMPROPERTY:
          IEnumPropertyType enumPropertyType = propertyType as IEnumPropertyType;

          if (enumPropertyType != null)
          {
            // The allowed choices are passed as the list of enum value names, together with the
            // current value and the default.
            configurationProperty.ProcessEnumProperty(
              enumPropertyType.Values.Select(i => i.Name).ToList(),
              contextProject.GetPropertyValueAsString(templateConfigurationProperty.PropertyName, contextProject),
              templateConfigurationProperty.Default);
            return true;
          }

          break;
      }

      return false;
    }

    /// <summary>
    /// Builds the part shared by all property entries: position, name from PropertyName, question,
    /// tooltip and a request for a replacement. The type-specific Process call chosen afterwards
    /// adds the value and the default.
    /// </summary>
    internal static ConfigurationProperty InitConfigurationProperty(TemplateConfigurationPropertyInfo propertyInfo)
    {
      ConfigurationProperty placeholder = new ConfigurationProperty
      {
        Position = propertyInfo.Position,
        Name = propertyInfo.PropertyName,
        RequestReplacement = true,
        Question = propertyInfo.Question,
        ToolTip = propertyInfo.ToolTip,
      };

      return placeholder;
    }
  }
}
