/*
 * After a merge, this renumbers the Position values of a pattern's element configurations when the
 * import touched them and the positions contain a zero or a duplicate. Inserted and updated ids
 * are loaded as PatternElementConfiguration and reduced to their distinct patterns. The full
 * configuration list of each such pattern is then checked. Renumbering assigns 1, 2, 3 and so on,
 * ordered by old position and then by element name. Nothing happens when the session has no
 * project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices.PostImportServices
{
  public class PatternElementConfigurationPostImportUpdateService: PostImportServiceBase
  {
    /// <inheritdoc/>
    public override bool CanExecutePostSystemMergeOperation(RiaSession session,
      ImportContextBase importContextBase)
    {
      // Participation merges never run this. Variant merges run it only when the variant is in a
      // project, and pattern creation only when it is not a copy. Every other import type runs it.
      switch (importContextBase.Configuration.ImportType)
      {
        case ImportType.MergeParticipation:
          return false;

        case ImportType.MergeIntoVariant:
          return importContextBase.Configuration.IsVariantInProject;

        case ImportType.CreatePattern:
          return !importContextBase.Configuration.IsCopyOperation;

        default:
          return true;
      }
    }

    /// <inheritdoc/>
    public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities,
      IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
    {
      VerifyPatternElementConfigurationPositions(session, updatedEntities.ToList(), insertedEntities.ToList());
    }

    private void VerifyPatternElementConfigurationPositions(RiaSession session, List<EntityId> updatedEntities, List<EntityId> insertedEntities)
    {
      var project = session.GetProjectOrDefault();
      if (project == null)
      {
        return;
      }

      var insertedPatternConfigurations = GetEntities<PatternElementConfiguration>(session, insertedEntities);
      var updatedPatternConfigurations = GetEntities<PatternElementConfiguration>(session, updatedEntities);

      // Union plus Distinct on Pattern means a pattern whose configurations were both inserted and
      // updated is renumbered only once.
      foreach (var pattern in insertedPatternConfigurations
        .Union(updatedPatternConfigurations)
        .Select(p=>p.Pattern).Distinct())
      {
        VerifyPatternElementConfigurationPositions(session, pattern);
      }
    }

    private static void VerifyPatternElementConfigurationPositions(RiaSession session,
      Pattern patternWithModifiedConfigurations)
    {
      var patternElementConfigurations = patternWithModifiedConfigurations.PatternElementConfigurations;

      // A pattern with no configurations, or with every position at zero, is left unchanged.
      if (!patternElementConfigurations.Any() ||
        patternElementConfigurations.All(s => s.Position == 0))
      {
        return;
      }

      // Renumbering is triggered when a zero position sits beside non-zero ones, or when two
      // configurations share a non-zero position.
      var insertedPatternConfiguration =
        patternElementConfigurations.Any(
          s => s.Position == 0);
      var duplicatesPatternElementConfig =
        patternElementConfigurations.Where(
          s => s.Position != 0)
          .GroupBy(s => s.Position)
          .Any(p => p.Count() > 1);

      if (!insertedPatternConfiguration && !duplicatesPatternElementConfig)
      {
        return;
      }

      // Example: entries 0 (B), 2 (A) and 2 (C) sort to B, A, C and become 1, 2, 3. Zeros always
      // sort to the front.
      var position = 1;
      foreach (var patternElementConfiguration in patternElementConfigurations
        .OrderBy(c => c.Position)
        .ThenBy(c => c.PatternElement.Name).ToList())
      {
        patternElementConfiguration.Position = position;
        position++;
      }
    }
  }
}
