using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using RiaSession = Ixtevo.RiaFramework.RiaServices.RiaSession;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DeriveRequirementsFromProject
{
    /// <summary>
    /// Creates relationship entities in a target project based on information in a relationship descriptor.
    /// </summary>
    internal class DeriveRequirementsRelationshipSynchronizer : DeriveRequirementsElementSynchronizer
    {
        private const string ContainsCreatedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_ContainsRshCreated";
        private const string DependsCreatedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_DependsReqRshipCreated";
        private const string DerivedCreatedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_DerivedReqRshipCreated";
        private const string ReqAttachCreatedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_RequirementAttachRshipCreated";
        private const string TestCaseAttachCreatedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_TestCaseAttachRshipCreated";
        private const string TestCaseVerifyCreatedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_TestCaseVerifyRshipCreated";
        private const string ContainsSkippedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_ContainsRshSkipped";
        private const string DependsSkippedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_DependsReqRshipSkipped";
        private const string DerivedSkippedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_DerivedReqRshipSkipped";
        private const string ReqAttachSkippedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_RequirementAttachRshipSkipped";
        private const string TestCaseAttachSkippedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_TestCaseAttachRshipSkipped";
        private const string TestCaseVerifySkippedLocalizationKey = "DeriveRequirementsFromProjectDialog_Log_TestCaseVerifyRshipSkipped";

        private readonly IDictionary<string, IStereoType> _stereoTypesByFullTypeName = new Dictionary<string, IStereoType>();

        public DeriveRequirementsRelationshipSynchronizer(
            RiaSession session,
            Project sourceProject,
            Project targetProject,
            DeriveRequirementsImportCache cache,
            DeriveRequirementsStereoTypeSynchronizer stereotypeSynchronizer) : base(
            session,
            sourceProject,
            targetProject,
            cache,
            stereotypeSynchronizer)
        {
            // empty
        }

        public void CreateRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            switch (sourceRelationship.SubTypeName)
            {
                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship":
                    CreateContainsRequirementRelationship(sourceRelationship);
                    break;

                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship":
                    CreateDependsOnRequirementRelationship(sourceRelationship);
                    break;

                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship":
                    CreateDerivedRequirementRelationship(sourceRelationship);
                    break;

                case "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship":
                    CreateRequirementAttachmentRelationship(sourceRelationship);
                    break;

                case "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship":
                    CreateTestCaseAttachmentRelationship(sourceRelationship);
                    break;
                
                case "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp":
                    CreateTestCaseVerifyRequirementRelationship(sourceRelationship);
                    break;
            }
        }

        private void CreateContainsRequirementRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            var stereoType = GetRelationshipStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship");

            var targetRequirement = GetTargetRequirement(sourceRelationship.ClientElementId);
            var targetServerRequirement = GetTargetRequirement(sourceRelationship.ServerElementId);

            // between these elements a relation still exists so don't create new one
            if (targetRequirement.OutgoingContainsReqRship.FirstOrDefault(r => r.TargetRequirement.Id == targetServerRequirement.Id) != null)
            {
                AddLogEntry(DeriveImportResult.Skipped, ContainsSkippedLocalizationKey, targetRequirement.Name, targetServerRequirement.Name);
                return;
            }

            AssertRightsToCreateRelationship(stereoType, targetRequirement.Instance, targetServerRequirement.Instance);

            var newRelationship = new ContainsReqRship(_session)
            {
                Name = string.Empty,
                StereoType = stereoType,
                Parent = targetRequirement,
                SourceRequirement = targetRequirement,
                TargetRequirement = targetServerRequirement,
            };

            _session.SaveOrUpdate(newRelationship);
            AddLogEntry(DeriveImportResult.Created, ContainsCreatedLocalizationKey, targetRequirement.Name, targetServerRequirement.Name);
        }

        private void CreateDependsOnRequirementRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            var stereoType = GetRelationshipStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship");

            var targetRequirement = GetTargetRequirement(sourceRelationship.ClientElementId);
            var targetServerRequirement = GetTargetRequirement(sourceRelationship.ServerElementId);

            // between these elements a relation still exists so don't create new one
            if (targetRequirement.OutgoingDependsReqRships.FirstOrDefault(r => r.ServerRequirement.Id == targetServerRequirement.Id) != null)
            {
                AddLogEntry(DeriveImportResult.Skipped, DependsSkippedLocalizationKey, targetRequirement.Name, targetServerRequirement.Name);
                return;
            }

            AssertRightsToCreateRelationship(stereoType, targetRequirement.Instance, targetServerRequirement.Instance);

            var newRelationship = new DependsReqRship(_session)
            {
                Name = string.Empty,
                StereoType = stereoType,
                ParentRequirement = targetRequirement,
                ClientRequirement = targetRequirement,
                ServerRequirement = targetServerRequirement,
            };

            _session.SaveOrUpdate(newRelationship);
            AddLogEntry(DeriveImportResult.Created, DependsCreatedLocalizationKey, targetRequirement.Name, targetServerRequirement.Name);
        }

        private void CreateDerivedRequirementRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            var sterType = GetRelationshipStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship");

            var targetRequirement = GetTargetRequirement(sourceRelationship.ClientElementId);
            var targetServerRequirement = GetTargetRequirement(sourceRelationship.ServerElementId);

            // between these elements a relation still exists so don't create new one
            if (targetRequirement.OutgoingDerivedReqRships.FirstOrDefault(r => r.TargetRequirement.Id == targetServerRequirement.Id) != null)
            {
                AddLogEntry(DeriveImportResult.Skipped, DerivedSkippedLocalizationKey, targetRequirement.Name, targetServerRequirement.Name);
                return;
            }

            AssertRightsToCreateRelationship(sterType, targetRequirement.Instance, targetServerRequirement.Instance);

            var newRelationship = new DerivedReqRship(_session)
            {
                Name = string.Empty,
                StereoType = sterType,
                Parent = targetRequirement,
                SourceRequirement = targetRequirement,
                TargetRequirement = targetServerRequirement,
            };

            _session.SaveOrUpdate(newRelationship);
            AddLogEntry(DeriveImportResult.Created, DerivedCreatedLocalizationKey, targetRequirement.Name, targetServerRequirement.Name);
        }

        private void CreateRequirementAttachmentRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            var stereoType = GetRelationshipStereoType("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementAttachRship");

            var targetRequirement = GetTargetRequirement(sourceRelationship.ClientElementId);
            var targetServerFileProduct = GetTargetFileProduct(sourceRelationship.ServerElementId);

            // between these elements a relation still exists so don't create new one
            if (targetRequirement.RequirementAttachRships.FirstOrDefault(r => r.FileProduct.Id == targetServerFileProduct.Id) != null)
            {
                AddLogEntry(DeriveImportResult.Skipped, ReqAttachSkippedLocalizationKey, targetServerFileProduct.Name, targetRequirement.Name);
                return;
            }

            AssertRightsToCreateRelationship(stereoType, targetRequirement.Instance, targetServerFileProduct);

            var newRelationship = new RequirementAttachRship(_session)
            {
                Name = string.Empty,
                StereoType = stereoType,
                ParentRequirement = targetRequirement,
                Requirement = targetRequirement,
                FileProduct = targetServerFileProduct,
            };

            _session.SaveOrUpdate(newRelationship);
            AddLogEntry(DeriveImportResult.Created, ReqAttachCreatedLocalizationKey, targetServerFileProduct.Name, targetRequirement.Name);
        }

        private void CreateTestCaseAttachmentRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            const string dependencySubType = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAttachRship";
            var stereoType = GetRelationshipStereoType(dependencySubType);

            var targetTestCase = GetTargetTestCase(sourceRelationship.ClientElementId);
            var targetServerFileProduct = GetTargetFileProduct(sourceRelationship.ServerElementId);

            // between these elements a relation still exists so don't create new one
            if (TryGetServerDomainDependency(targetTestCase, targetServerFileProduct, dependencySubType, out _))
            {
                AddLogEntry(DeriveImportResult.Skipped, TestCaseAttachSkippedLocalizationKey, targetServerFileProduct.Name, targetTestCase.Name);
                return;
            }

            AssertRightsToCreateRelationship(stereoType, targetTestCase, targetServerFileProduct);

            var newRelationship = new IDomainDependency
            {
                Name = string.Empty,
                StereoType = stereoType,
                SubtypeName = dependencySubType,
                Owner = targetTestCase,
                ClientElement = targetTestCase,
                ServerElement = targetServerFileProduct,
            };

            _session.SaveOrUpdate(newRelationship);
            AddLogEntry(DeriveImportResult.Created, TestCaseAttachCreatedLocalizationKey, targetServerFileProduct.Name, targetTestCase.Name);
        }

        private void CreateTestCaseVerifyRequirementRelationship(DeriveRequirementsRelationshipInfo sourceRelationship)
        {
            const string dependencySubType = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp";
            var stereoType = GetRelationshipStereoType(dependencySubType);

            var targetTestCase = GetTargetTestCase(sourceRelationship.ClientElementId);
            var targetServerRequirement = GetTargetRequirement(sourceRelationship.ServerElementId);

            // between these elements a relation still exists so don't create new one
            if (TryGetServerDomainDependency(targetTestCase, targetServerRequirement.Instance, dependencySubType, out _))
            {
                AddLogEntry(DeriveImportResult.Skipped, TestCaseVerifySkippedLocalizationKey, targetServerRequirement.Name, targetTestCase.Name);
                return;
            }

            AssertRightsToCreateRelationship(stereoType, targetTestCase, targetServerRequirement.Instance);

            var newRelationship = new IDomainDependency
            {
                Name = string.Empty,
                StereoType = stereoType,
                SubtypeName = dependencySubType,
                Owner = targetTestCase,
                ClientElement = targetTestCase,
                ServerElement = targetServerRequirement.Instance,
            };

            _session.SaveOrUpdate(newRelationship);
            AddLogEntry(DeriveImportResult.Created, TestCaseVerifyCreatedLocalizationKey, targetServerRequirement.Name, targetTestCase.Name);
        }

        private bool TryGetServerDomainDependency(IElement clientElement, IElement serverElement, string dependencySubType, out IDomainDependency rshipInstance)
        {
            rshipInstance = null;
            foreach (var relationship in clientElement.Servers)
            {
                if (relationship is IDomainDependency domainDependency &&
                    domainDependency.SubtypeName == dependencySubType &&
                    domainDependency.ServerElement.Id == serverElement.Id)
                {
                    rshipInstance = domainDependency;
                    return true;
                }
            }

            return false;
        }

        private IStereoType GetRelationshipStereoType(string subTypeName)
        {
            if (!_stereoTypesByFullTypeName.TryGetValue(subTypeName, out var stereoType))
            {
                stereoType = _session.TryGetGlobalStereoTypeByFullTypeName(subTypeName);
                if (stereoType == null)
                {
                    throw new Exception("Stereo type " + subTypeName + " not found in target project");
                }

                _stereoTypesByFullTypeName.Add(subTypeName, stereoType);
            }

            return stereoType;
        }

        private Requirement GetTargetRequirement(long sourceId)
        {
            if (!(_cache.TryGetTargetRequirementId(sourceId, out var targetId)))
            {
                throw new Exception($"Target requirement for source requirement {sourceId} not found");
            }

            var targetEntity = _session.QueryEntity<IDomainElement>(targetId);

            if (targetEntity?.SubtypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                throw new Exception($"Target requirement for source requirement {sourceId} is not a requirement");
            }

            return new Requirement(_session, targetEntity);
        }

        private IDomainElement GetTargetTestCase(long sourceId)
        {
            if (!_cache.TryGetTargetTestCaseId(sourceId, out var targetId))
            {
                throw new Exception($"Target test case for source test case {sourceId} not found");
            }

            var targetEntity = _session.QueryEntity<IDomainElement>(targetId);

            if (targetEntity?.SubtypeName != "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
            {
                throw new Exception($"Target test case for source test case {sourceId} is not a test case");
            }

            return targetEntity;
        }

        private FileProduct GetTargetFileProduct(long sourceId)
        {
            if (!(_cache.TryGetTargetFileProductId(sourceId, out var targetId)))
            {
                throw new Exception($"Target file product for source file product {sourceId} not found");
            }

            var targetEntity = _session.QueryEntity<FileProduct>(targetId);

            if (targetEntity == null)
            {
                throw new Exception($"Target file product for source file product {sourceId} not  a requirement");
            }
            return targetEntity;
        }
    }
}
