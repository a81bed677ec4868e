/*
 * This rewrites the serialized placeholder configuration of patterns inserted by an import, so
 * that its entries point at placeholders the pattern offers after the import. It runs for both
 * creation and merge imports when the type is a copied pattern creation, a participation or
 * variant merge, a plain import, or an entity-with-positions merge. Each pattern's
 * PlaceholderConfiguration is deserialized, and each entry is handled in one of three ways. It is
 * remapped through the import's entity-id-to-XMI-UUID mapping onto a currently available
 * placeholder, or it is kept when it matches no imported source UUID and is not already available,
 * or it is dropped. The result is serialized back only when it differs.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.PostImportServices
{
  public class PatternPlaceholderConfigurationPostImportUpdateService : PostImportServiceBase
  {
    public override bool IsNecessaryPostImportServiceForAllImportKinds => true;

    /// <summary>
    /// Compared against EntitySuperTypeId to pick inserted elements out of the inserted ids.
    /// </summary>
    private static readonly string ElementFullTypeName =
      typeof(IElement).FullName;

    /// <inheritdoc />
    public override bool CanExecutePostSystemCreationOperation(RiaSession session,
      ImportContextBase importContextBase) =>
      InternalCanExecutePostImportOperations(importContextBase);

    /// <inheritdoc />
    public override bool CanExecutePostSystemMergeOperation(RiaSession session,
      ImportContextBase importContextBase) =>
      InternalCanExecutePostImportOperations(importContextBase);

    /// <inheritdoc />
    public override void ExecutePostSystemCreationOperation(RiaSession session,
      ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities,
      IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
    {
      UpdatePatternConfigurations(session,
        importContextBase,
        insertedEntities,
        updatedEntities);
    }

    /// <inheritdoc />
    public override void ExecutePostSystemMergeOperation(RiaSession session,
      ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities,
      IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
    {
      UpdatePatternConfigurations(session,
        importContextBase,
        insertedEntities,
        updatedEntities);
    }

    private void UpdatePatternConfigurations(RiaSession session,
      ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities,
      IEnumerable<EntityId> updatedEntities)
    {
      // Copied pattern creation and the two merge kinds look only at inserted ids. Import and
      // EntityWithPositionsMergeIntoProject also include updated ids. Any other type falls through
      // and does nothing.
      switch (importContextBase.Configuration.ImportType)
      {
        case ImportType.CreatePattern when importContextBase.Configuration.IsCopyOperation:
          UpdatePatternConfigurations(session, importContextBase, insertedEntities.ToList());
          return;

        case ImportType.MergeParticipation:
        case ImportType.MergeIntoVariant:
          UpdatePatternConfigurations(session, importContextBase, insertedEntities.ToList());
          return;

        case ImportType.Import:
        case ImportType.EntityWithPositionsMergeIntoProject:
          UpdatePatternConfigurations(session, importContextBase, insertedEntities.Union(updatedEntities).ToList());
          return;
      }
    }

    /// <summary>
    /// This must agree with the switch in UpdatePatternConfigurations: CreatePattern runs only as a
    /// copy, the four listed types always run, and every other type never runs.
    /// </summary>
    private bool InternalCanExecutePostImportOperations(ImportContextBase importContextBase)
    {
      switch (importContextBase.Configuration.ImportType)
      {
        case ImportType.CreatePattern:
          return importContextBase.Configuration.IsCopyOperation;

        case ImportType.MergeParticipation:
        case ImportType.MergeIntoVariant:
        case ImportType.Import:
        case ImportType.EntityWithPositionsMergeIntoProject:
          return true;

        default:
          return false;
      }
    }

    private void UpdatePatternConfigurations(RiaSession session, ImportContextBase importContextBase,
      List<EntityId> insertedEntityList)
    {
      // Only Pattern entities among the ids have their configurations rewritten. With none, there
      // is nothing to do.
      var insertedPatterns = GetEntities<Pattern>(session, insertedEntityList);

      if (insertedPatterns.Count == 0)
      {
        return;
      }

      // An import that inserted no elements leaves every configuration as it is.
      var insertedEntityIds = insertedEntityList
        .Where(i => i.EntitySuperTypeId == ElementFullTypeName)
        .Select(i => i.Id).ToList();

      if (insertedEntityIds.Count == 0)
      {
        return;
      }

      UpdatePatternConfigurations(session, importContextBase, insertedPatterns, insertedEntityIds);
    }

    private void UpdatePatternConfigurations(RiaSession session, ImportContextBase importContextBase,
      IList<Pattern> insertedPatterns, List<string> insertedEntityIds)
    {
      // This maps each imported entity's new id to the XMI UUID it had in the source file. It is
      // built once and shared by all patterns.
      var entityIdToSourceUuidMap = GetEntityIdToSourceUuidMap(importContextBase);

      foreach (var insertedPattern in insertedPatterns)
      {
        // A blank or whitespace-only configuration is treated as absent, and the pattern is
        // skipped.
        var configuration = string.IsNullOrWhiteSpace(insertedPattern.PlaceholderConfiguration)
          ? null
          : PlaceholderConfiguration.Deserialize(insertedPattern.PlaceholderConfiguration);

        if (configuration == null || configuration.EntityPlaceholders.Count == 0)
        {
          continue;
        }

        // Keyed by UniqueIdentifier so that the same target is never added twice. Its values
        // replace the configuration's entries.
        var newUpdatedList = new Dictionary<string, PlaceholderConfigurationEntityWithPlaceholders>();
        // ToDictionary throws if two entries share a UniqueIdentifier.
        var existingConfigurationMap = GetExistingConfigurationMap(configuration.EntityPlaceholders);
        // The placeholders the pattern offers now, keyed by entity id.
        var availablePlaceholderConfigurationMap = GetAvailablePlaceholderConfigurationMap(session, insertedPattern);

        //Now we need to check which of this configuration is not in newly created export
        foreach (var existingEntityConfig in existingConfigurationMap.Values)
        {
          //Find original id from exported file:
          var originalId =
              entityIdToSourceUuidMap.FirstOrDefault(i => i.Value == existingEntityConfig.UniqueIdentifier);

          // The default KeyValuePair has a null key and a null value, so this branch means the
          // entry matches no imported source UUID.
          if (IsDefault(originalId))
          {
            //This is not copy somewhere further from same context. It's old config
            if (!availablePlaceholderConfigurationMap.ContainsKey(existingEntityConfig.UniqueIdentifier) &&
                !newUpdatedList.ContainsKey(existingEntityConfig.UniqueIdentifier))
            {
              newUpdatedList.Add(existingEntityConfig.UniqueIdentifier, existingEntityConfig);
            }
          }
          else
          {
            // Example: suppose the import mapped new id E to source UUID U, an entry has
            // identifier U, and the pattern offers a placeholder for E. The entry then takes that
            // placeholder's UniqueIdentifier. If E has no placeholder, the entry is dropped.
            if (availablePlaceholderConfigurationMap.TryGetValue(originalId.Key, out var currentEntityConfig) && !newUpdatedList.ContainsKey(currentEntityConfig.UniqueIdentifier))
            {
              existingEntityConfig.UniqueIdentifier = currentEntityConfig.UniqueIdentifier;
              newUpdatedList.Add(existingEntityConfig.UniqueIdentifier, existingEntityConfig);
            }
          }
        }

        // Entries not added in the loop above are removed from the configuration.
        configuration.EntityPlaceholders = newUpdatedList.Values.ToList();
        var updatedPlaceholderConfig = configuration.Serialize();

        // The serialized text is written back only when it differs from the stored one.
        if (insertedPattern.PlaceholderConfiguration != updatedPlaceholderConfig)
        {
          insertedPattern.PlaceholderConfiguration = updatedPlaceholderConfig;
        }
      }
    }

    private static IDictionary<string, PlaceholderConfigurationEntityWithPlaceholders> GetExistingConfigurationMap(List<PlaceholderConfigurationEntityWithPlaceholders> configuration)
    {
      return configuration.ToDictionary(i => i.UniqueIdentifier, i => i);
    }

    private static Dictionary<string, string> GetEntityIdToSourceUuidMap(ImportContextBase importContextBase)
    {
      return importContextBase.EntityIdToSourceEntityInfoMapping.ToDictionary(i => i.Key, i => i.Value.XmiUuid);
    }

    private static IDictionary<string, PlaceholderConfigurationEntityWithPlaceholders> GetAvailablePlaceholderConfigurationMap(RiaSession session, Pattern pattern)
    {
      var patternEntityPlaceholderInfo = new PatternEntityPlaceholderDefinitionInfo();
      // The loader fills patternEntityPlaceholderInfo in place, and a fresh empty set is passed on
      // each call.
      PatternPlaceholderLoader.GetPatternEntityPlaceholders(pattern, session, patternEntityPlaceholderInfo, new HashSet<string>());
      // ToDictionary throws if two available placeholders share an EntityId.
      return patternEntityPlaceholderInfo.AvailableEntityPlaceholders.Values.ToDictionary(i => i.EntityId, i => i);
    }

    /// <summary>
    /// The struct constraint allows comparison with default(T). For KeyValuePair&lt;string,
    /// string&gt;, that default is a pair of two nulls.
    /// </summary>
    private static bool IsDefault<T>(T value) where T : struct
    {
      return value.Equals(default(T));
    }
  }
}
