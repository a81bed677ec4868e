using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.ConfigurableAiAssistants;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.MetamodelServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesServices.Extensions
{
  /// <summary>
  /// Provides some extension methods for the <see cref="ConfigurableAiAssistant" /> type.
  /// </summary>
  public static class ConfigurableAiAssistantExtensions
  {
    #region Public methods

    /// <summary>
    /// Queries all <see cref="IAiAssistant">IAiAssistants</see> that are available in the provided
    /// <paramref name="session" /> for the specified <paramref name="contextAssistant" />.
    /// </summary>
    /// <param name="contextAssistant">
    /// The instance for which to query the available <see cref="IAiAssistant">IAiAssistants</see>.
    /// </param>
    /// <param name="session">The rialto session on the server.</param>
    /// <returns>All available <see cref="IAiAssistant">IAiAssistants</see>.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IEnumerable<IAiAssistant> GetAvailableAiAssistants(
      this ConfigurableAiAssistant contextAssistant, RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      // A missing assistant or a missing context stereo type gives an empty sequence instead of a
      // null reference exception.
      return contextAssistant?.ContextElementStereoType == null
               ? Enumerable.Empty<IAiAssistant>()
               : contextAssistant.ContextElementStereoType.GetAvailableAiAssistants(session);
    }

    /// <summary>
    /// Queries all <see cref="IAiAssistant">IAiAssistants</see> that are available in the provided
    /// <paramref name="session" /> for the specified <paramref name="contextStereoType" />.
    /// </summary>
    /// <param name="contextStereoType">
    /// The <see cref="IStereoType">context stereo type</see> for which to query the available
    /// <see cref="IAiAssistant">IAiAssistants</see>.
    /// </param>
    /// <param name="session">The rialto session on the server.</param>
    /// <returns>All available <see cref="IAiAssistant">IAiAssistants</see>.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IEnumerable<IAiAssistant> GetAvailableAiAssistants(
      this IStereoType contextStereoType, RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      return AiAssistantFactory.GetAvailableConfigurableAssistants(session, contextStereoType);
    }

    /// <summary>
    /// Queries all <see cref="ExtensionSchema">ExtensionSchemas</see> that are available for the
    /// specified <paramref name="contextAssistant" /> to provide additional context information.
    /// </summary>
    /// <param name="contextAssistant">
    /// The instance that configures the <see cref="IAiAssistant">AiAssistant</see> for which to
    /// query the additional context information.
    /// </param>
    /// <param name="session">The rialto session on the server.</param>
    /// <returns>
    /// All <see cref="ExtensionSchema">ExtensionSchemas</see> that could contain additional context
    /// information that is also available for the
    /// <see cref="ConfigurableAiAssistant.ContextElementStereoType" /> of the specified
    /// <paramref name="contextAssistant" />.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<ExtensionSchema> QueryAvailableExtensionSchemas(this ConfigurableAiAssistant contextAssistant, RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      var contextStereoType = contextAssistant?.ContextElementStereoType;
      if (contextStereoType == null)
      {
        return new List<ExtensionSchema>();
      }

      // Only a Project context yields schemas; any other context, or none, gives an empty list
      // rather than an exception.
      var contextProject =
        session.GetContextOrDefault(contextAssistant) as Project;
      if (contextProject == null)
      {
        return new List<ExtensionSchema>();
      }

      return QueryAvailableExtensionSchemas(contextStereoType, session, contextProject);
    }

    /// <summary>
    /// Queries all <see cref="ExtensionSchema">ExtensionSchemas</see> that are available for the
    /// specified <paramref name="contextAssistant" /> to provide additional information for the
    /// generated response.
    /// </summary>
    /// <param name="contextAssistant">
    /// The instance that configures the <see cref="IAiAssistant">AiAssistant</see> for which to
    /// query the additional information for the generated response.
    /// </param>
    /// <param name="session">The rialto session on the server.</param>
    /// <returns>
    /// All <see cref="ExtensionSchema">ExtensionSchemas</see> that could provide additional
    /// information for the generated response that is also available for the
    /// <see cref="ConfigurableAiAssistant.TargetElementStereoType" /> of the specified
    /// <paramref name="contextAssistant" />.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<ExtensionSchema> QueryAvailableResponseExtensionSchemas(
      this ConfigurableAiAssistant contextAssistant, RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      var targetStereoType = contextAssistant?.TargetElementStereoType;
      if (targetStereoType == null)
      {
        return new List<ExtensionSchema>();
      }

      // As for the context schemas, only a Project context is used; the target stereo type is then
      // searched within that project.
      var contextProject = session.GetContextOrDefault(contextAssistant) as Project;
      if (contextProject == null)
      {
        return new List<ExtensionSchema>();
      }

      return QueryAvailableExtensionSchemas(targetStereoType, session, contextProject);
    }

    /// <summary>
    /// Queries all <see cref="ExtensionSchema">ExtensionSchemas</see> that are available for the
    /// specified <paramref name="stereoType" /> to provide some context information.
    /// </summary>
    /// <param name="stereoType">The <see cref="IStereoType">StereoType</see>.</param>
    /// <param name="session">The rialto session on the server.</param>
    /// <param name="contextProject">
    /// The context <see cref="Project" /> instance in which scope the available
    /// <see cref="ExtensionSchema">ExtensionSchemas</see> are searched.
    /// </param>
    /// <returns>All available <see cref="ExtensionSchema">ExtensionSchemas</see>.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<ExtensionSchema> QueryAvailableExtensionSchemas(
      this IStereoType stereoType, RiaSession session, Project contextProject)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      if (stereoType == null)
      {
        return new List<ExtensionSchema>();
      }

      ISession nhibernateSession = session.GetNHibernateSession();

      // HierarchicalSuperStereotypeId is a comma separated list of stereo type ids, so splitting
      // it yields the stereo type itself and its super stereo types; schemas bound to any of them
      // apply. Empty entries are dropped, so a value such as "a,,b," gives two ids.
      string[] superStereoTypes = stereoType.HierarchicalSuperStereotypeId.Split(
                                             new[]
                                               {
                                                 ','
                                               }, StringSplitOptions.RemoveEmptyEntries);
      // With no ids the In restriction would have nothing to match, so an empty list is returned
      // before any query is built or sent.
      if (superStereoTypes.Length == 0)
      {
        return new List<ExtensionSchema>();
      }

      // The inner join on ContextStereoType leaves out every schema without a context stereo type.
      // The Like prefix on HierarchicalOwnerId keeps only schemas owned by the context project or
      // something below it; a project id "P1" matches "P1" and "P1,X".
      ICriteria extensionSchemaCriteria = nhibernateSession
                                         .CreateCriteria<ExtensionSchema>()
                                         .CreateAlias("ContextStereoType", "st", JoinType.InnerJoin)
                                         .Add(Restrictions.Like("HierarchicalOwnerId", contextProject.HierarchicalOwnerId + "%"))
                                         .Add(Restrictions.In("st.Id", superStereoTypes));

      return extensionSchemaCriteria.List<ExtensionSchema>();
    }

    /// <summary>
    /// Queries all <see cref="AvailablePropertyViewData" /> instances that indicate a property of
    /// the <see cref="ConfigurableAiAssistant.ContextElementStereoType" /> of the specified
    /// <paramref name="contextAssistant" /> that can be used as context information for an
    /// <see cref="IAiAssistant">AiAssistant</see>. This method returns always the available
    /// combinations for the
    /// <see cref="ConfigurableAiAssistant.ContextElementDescriptionPropertyOrRelationshipName" /> and
    /// <see cref="ConfigurableAiAssistant.ContextElementStatePropertyOrRelationshipName" /> properties.
    /// </summary>
    /// <param name="contextAssistant">
    /// The instance that configures the <see cref="IAiAssistant">AiAssistant</see> for which to
    /// query the additional context information.
    /// </param>
    /// <param name="session">The rialto session on the server.</param>
    /// <returns>
    /// All <see cref="AvailablePropertyViewData" /> instances that can be used for the
    /// <see cref="ConfigurableAiAssistant.ContextElementDescriptionPropertyOrRelationshipName" /> and
    /// <see cref="ConfigurableAiAssistant.ContextElementStatePropertyOrRelationshipName" /> properties.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<AvailablePropertyViewData> QueryContextElementAvailableProperties(this ConfigurableAiAssistant contextAssistant, RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      var contextStereoType = contextAssistant?.ContextElementStereoType;
      if (contextStereoType == null)
      {
        return new List<AvailablePropertyViewData>();
      }

      // The properties are looked up in the scope of the owning Project; without one there is
      // nothing to search, so the result is empty.
      var contextProject = session.GetContextOrDefault(contextAssistant) as Project;
      if (contextProject == null)
      {
        return new List<AvailablePropertyViewData>();
      }

      return QueryAvailableProperties(contextStereoType, session, contextProject);
    }

    /// <summary>
    /// Queries all <see cref="AvailablePropertyViewData" /> instances that indicate a property of
    /// the <see cref="ConfigurableAiAssistant.TargetElementStereoType" /> of the specified
    /// <paramref name="contextAssistant" /> that can be used to work with the generated response of
    /// an <see cref="IAiAssistant">AiAssistant</see>. This method returns always the available
    /// combinations for the <see cref="ConfigurableAiAssistant.ResponseAvailableProperties" />
    /// property.
    /// </summary>
    /// <param name="contextAssistant">
    /// The instance that configures the <see cref="IAiAssistant">AiAssistant</see> for which to
    /// query the available properties.
    /// </param>
    /// <param name="session">The rialto session on the server.</param>
    /// <returns>
    /// All <see cref="AvailablePropertyViewData" /> instances that can be used for the
    /// <see cref="ConfigurableAiAssistant.ResponseAvailableProperties" /> property.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<AvailablePropertyViewData> QueryTargetElementAvailableProperties(this ConfigurableAiAssistant contextAssistant, RiaSession session)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      var targetStereoType = contextAssistant?.TargetElementStereoType;
      if (targetStereoType == null)
      {
        return new List<AvailablePropertyViewData>();
      }

      var contextProject = session.GetContextOrDefault(contextAssistant) as Project;
      if (contextProject == null)
      {
        return new List<AvailablePropertyViewData>();
      }

      return QueryAvailableProperties(targetStereoType, session, contextProject);
    }

    /// <summary>
    /// Queries all <see cref="AvailablePropertyViewData" /> instances that indicate a property of
    /// the specified <paramref name="stereoType" /> that can be used as additional information for
    /// an <see cref="IAiAssistant">AiAssistant</see>.
    /// </summary>
    /// <param name="stereoType">The <see cref="IStereoType">StereoType</see>.</param>
    /// <param name="session">The rialto session on the server.</param>
    /// <param name="contextProject">
    /// The context <see cref="Project" /> instance in which scope the available properties are
    /// searched.
    /// </param>
    /// <returns>All available properties.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<AvailablePropertyViewData> QueryAvailableProperties(this IStereoType stereoType, RiaSession session, Project contextProject)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      if (stereoType == null)
      {
        return new List<AvailablePropertyViewData>();
      }

      // The filter lets through only properties whose large text format is MarkdownOrPlainText.
      // The format is compared as a string, so an attribute with no format, or none at all,
      // rejects the property.
      var infoCollector = new EntityPropertyInfoCollector(contextProject);
      infoCollector.PropertyFilter = (type, propertyInfo) =>
        LargeTextFormatAttribute.GetFromType(propertyInfo)?.Format == LargeTextFormat.MarkdownOrPlainText.ToString();

      var objectifType = stereoType.GetObjectifTypeType();
      // The properties of the mapped entity type are collected first, then the default properties
      // of this stereo type; sub stereo types are left out so that their properties are not
      // offered for the parent.
      infoCollector.FindProperties(session, objectifType, stereoType);
      infoCollector.FindDefaultPropertiesExcludingSubStereoTypes(session, stereoType);

      // Return all available properties which are text properties.
      return infoCollector.PublicGetters.Where(p =>
        p.Value.QueryAccessRestriction != QueryAccessRestrictionKind.ReadWrite &&
        p.Value.IsLargeText).Select(p =>
      {
        return new AvailablePropertyViewData
        {
          Name = p.Key,
          IsLargeText = p.Value.IsLargeText,
          LocalizedName = GetLocalizationKey(p.Value.Localizations, p.Key),
          LocalizationKey = GetLocalizationKey(p.Value.Localizations, p.Key)
        };
      }).ToList();
    }

    /// <summary>
    /// Queries all <see cref="AvailableOwnerPropertyViewData" /> instances that indicate a property
    /// of the specified <paramref name="stereoType" /> that can be used as owner reference from an
    /// <see cref="IElement" /> which is created by an information extraction coach or an
    /// <see cref="IAiAssistant">AiAssistant</see> .
    /// </summary>
    /// <param name="stereoType">The <see cref="IStereoType">StereoType</see>.</param>
    /// <param name="session">The rialto session on the server.</param>
    /// <param name="contextProject">
    /// The context <see cref="Project" /> instance in which scope the available properties are
    /// searched.
    /// </param>
    /// <returns>All available properties.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="session" /> is <see langword="null" />.
    /// </exception>
    public static IList<AvailableOwnerPropertyViewData> QueryAvailableOwnerProperties(this IStereoType stereoType, RiaSession session, Project contextProject)
    {
      if (session == null)
      {
        throw new ArgumentNullException(nameof(session));
      }

      if (stereoType == null)
      {
        return new List<AvailableOwnerPropertyViewData>();
      }

      var objectifType = stereoType.GetObjectifTypeType();

      var availableOwnerPropertyViewDatas = new List<AvailableOwnerPropertyViewData>();

      // Artifacts are owned through stereo type aggregations and not through owned element
      // subsets, so each aggregating parent stereo type gives one "ArtifactParent" entry; several
      // aggregations give several entries with the same name but different owner hierarchies.
      if (objectifType == typeof(Artifact))
      {
        foreach (var aggregatingEle in stereoType.StereoTypeAggregations.Select(aggr => aggr.ParentElementStereoType))
        {
          var newViewData = new AvailableOwnerPropertyViewData
                              {
                                Name = "ArtifactParent",
                                OwnerElementStereoTypeHierarchy = aggregatingEle.HierarchicalSuperStereotypeId,
                                LocalizationKey = typeof(Artifact).FullName + "|ArtifactParent"
                              };
          availableOwnerPropertyViewDatas.Add(newViewData);
        }
      }
      else
      {
        // The return value of TryGetEntityTypeInfo is ignored, so an entity type that is not
        // cached leaves entityTypeInfo unset before it is used on the next line.
        EntityTypeCache.TryGetEntityTypeInfo(stereoType.GetObjectifTypeType().FullName, out var entityTypeInfo);
        var subsetsOwnedElementsPropertyInfos = entityTypeInfo.GetSubsetsOwnedElementsPropertyInfos();
        foreach (var entityPropertyInfo in subsetsOwnedElementsPropertyInfos)
        {
          // Only reference properties with a known context type can point to an owner, so all
          // other owned element subsets are skipped.
          if (!entityPropertyInfo.IsReferenceProperty || entityPropertyInfo.ContextType == null)
          {
            continue;
          }

          // Owner types that have no stereo type in the context project cannot be offered, so they
          // are skipped and not reported as errors.
          var ownerStereoType = contextProject.GetStereoTypeByType(session, entityPropertyInfo.ContextType);
          if (ownerStereoType == null)
          {
            continue;
          }

          availableOwnerPropertyViewDatas.Add(new AvailableOwnerPropertyViewData
                                                {
                                                  Name = entityPropertyInfo.Name,
                                                  OwnerElementStereoTypeHierarchy = ownerStereoType.HierarchicalSuperStereotypeId,
                                                  LocalizationKey = entityPropertyInfo.MetamodelLocalizationKey
                                                });
        }
      }

      return availableOwnerPropertyViewDatas;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The first localization with a non empty key wins. With none, or an empty list, the property
    /// name itself is used as the key.
    /// </summary>
    private static string GetLocalizationKey(IEnumerable<LocalizationKeyInfo> localizations, string propertyName)
    {
      var localizationKeyInfo = localizations.FirstOrDefault(loc => !string.IsNullOrEmpty(loc.LocalizationKey));
      if (localizationKeyInfo != null)
      {
        return localizationKeyInfo.LocalizationKey;
      }
      return propertyName;
    }

    #endregion
  }
}
