/*
 * Derives requirements from a source project into a target package, keyed by the import cache's
 * source-to-target id mapping rather than by name. A source with a cached target is updated: name,
 * content, approach and reason, planned workload and user-defined properties are overwritten,
 * while package, stereotype and identifier stay as they are. A source without one gets a new
 * requirement with a mapped stereotype and a generated identifier. The new requirement is cached,
 * then linked to its source by a DerivedReqRship relationship. Each path saves the element and
 * ends by adding one log entry.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject {
  internal class DeriveRequirementsRequirementSynchronizer : DeriveRequirementsElementSynchronizer {
    private const string CreateLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_RequirementCreated";
    private const string UpdateLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_RequirementUpdated";
    public DeriveRequirementsRequirementSynchronizer(RiaSession session, Project sourceProject, Project targetProject, DeriveRequirementsImportCache cache, DeriveRequirementsStereoTypeSynchronizer stereotypeSynchronizer) : base(session, sourceProject, targetProject, cache, stereotypeSynchronizer) { }

    public void Synchronize(Requirement sourceRequirement, IPackage targetPackage) {
      // Only the cache decides between update and create, so a second Synchronize for the same
      // source updates the requirement created by the first.
      if (_cache.TryGetTargetRequirementId(sourceRequirement.Id, out long targetRequirementId)) {
        UpdateRequirement(sourceRequirement, targetRequirementId);
        return;
      }

      CreateRequirement(sourceRequirement, targetPackage);
    }

    private void CreateRequirement(Requirement sourceRequirement, IPackage targetPackage) {
      IStereoType targetStereoType = _stereotypeSynchronizer.GetTargetStereoType(sourceRequirement.StereoType);
      AssertRightsToCreateElement(targetPackage, targetStereoType);
      Requirement targetRequirement = new Requirement(_session) {
        Package = targetPackage,
        StereoType = targetStereoType,
        Name = sourceRequirement.Name,
        Content = sourceRequirement.Content,
        ApproachAndReason = sourceRequirement.ApproachAndReason,
        PlannedWorkload = sourceRequirement.PlannedWorkload
      };
      // The identifier is generated from the mapped stereotype and the new instance before the
      // first save.
      targetRequirement.Identifier = IdentifierGeneration.GenerateIdentifier(_session, targetRequirement.StereoType, targetRequirement.Instance, true);
      _session.SaveOrUpdate(targetRequirement);
      DeriveImportLogEntry logEntry = new DeriveImportLogEntry(DeriveImportResult.Created).AddLocalizableMessage(CreateLocalizationKey, targetRequirement.Name);
      UpdateUserDefinedProperties(sourceRequirement.Instance, targetRequirement.Instance, logEntry);
      // Recording the mapping makes later calls for this source take the update path.
      _cache.AddTargetRequirementId(sourceRequirement.Id, targetRequirement.Id);
      // The relationship stereotype is looked up globally by name, and rights are checked with the
      // new requirement first and the source second.
      IStereoType derivedReqRshipStereoType = _session.GetGlobalStereoTypeByName("DerivedReqRship");
      AssertRightsToCreateRelationship(derivedReqRshipStereoType, targetRequirement.Instance, sourceRequirement.Instance);
      // The relationship is owned by the new requirement. Its SourceRequirement is the new
      // requirement and its TargetRequirement is the original, so the link runs from the derived
      // copy to what it was derived from.
      DerivedReqRship relationship = new DerivedReqRship(_session) {
        Name = string.Empty,
        StereoType = derivedReqRshipStereoType,
        Parent = targetRequirement,
        SourceRequirement = targetRequirement,
        TargetRequirement = sourceRequirement
      };
      _session.SaveOrUpdate(relationship);

      // The log entry is added only after the relationship is saved, so a failure earlier leaves
      // no entry.
      AddLogEntry(logEntry);
    }

    private void UpdateRequirement(Requirement sourceRequirement, long targetRequirementId) {
      // A missing entity also throws, because the null-conditional yields null, which never equals
      // the Requirement type name.
      IDomainElement existingRequirement = _session.QueryEntity<IDomainElement>(targetRequirementId);
      if (existingRequirement?.SubtypeName != typeof(Requirement).FullName) {
        throw new Exception($"Entity with id {targetRequirementId} is not a requirement");
      }

      // Rights are checked against the target project using the element's existing stereotype.
      AssertRightsToUpdateElement(existingRequirement, existingRequirement.StereoType, _targetProject);
      // Wraps the loaded element, so only the listed fields change and package, stereotype and
      // identifier are kept.
      Requirement targetRequirement = new Requirement(_session, existingRequirement) {
        Name = sourceRequirement.Name,
        Content = sourceRequirement.Content,
        ApproachAndReason = sourceRequirement.ApproachAndReason,
        PlannedWorkload = sourceRequirement.PlannedWorkload
      };
      _session.SaveOrUpdate(targetRequirement);
      DeriveImportLogEntry logEntry = new DeriveImportLogEntry(DeriveImportResult.Created).AddLocalizableMessage(UpdateLocalizationKey, targetRequirement.Name);
      // User-defined properties are copied after the save and may add messages to the update log
      // entry.
      UpdateUserDefinedProperties(sourceRequirement.Instance, targetRequirement.Instance, logEntry);

      AddLogEntry(logEntry);
    }
  }
}
