/*
 * Rebuilds the variation assets of requirements that an import has just inserted. A gate method
 * restricts this to copy operations and manual imports, and excludes new-variant and migrate
 * merges. For each inserted requirement that has a package, the source element is found through
 * the import context's uuid mapping. Assets that clash with the source package's variation points
 * are deleted. A fresh variation asset is then saved for each variation asset of the requirement's
 * current package.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.PostImportServices
{
    public class PostImportRequirementVariationAssets : PostImportServiceBase
    {
        /// <inheritdoc/>
        public override bool CanExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase)
        {
            if (importContextBase.Configuration.MergeContext == VariantMergeContext.AsNewVariant)
            {
                return false;
            }
            // Migrate merges are excluded.
            if (IsMigrateMerge(importContextBase))
            {
                return false;
            }

            // Non-copy imports proceed only in manual mode, so a non-copy import in any other mode
            // stops here.
            if (importContextBase.Configuration.IsCopyOperation == false
                && importContextBase.Configuration.ImportMode != ImportMode.Manual)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override void ExecutePostSystemMergeOperation(RiaSession session, ImportContextBase importContextBase, IEnumerable<EntityId> insertedEntities, IEnumerable<EntityId> updatedEntities, IEnumerable<EntityId> deletedEntities)
        {
            // Only inserted entities of type Requirement are processed, and updated or deleted
            // ones are not touched.
            var insertedRequirementIds = insertedEntities
                .Where(id => id.EntityTypeId == typeof(Requirement).FullName)
                .ToList();

            if (insertedRequirementIds.Count == 0)
            {
                return;
            }

            // The stereotype is looked up once and reused for every new asset.
            IStereoType variationAssetStereoType = session.GetGlobalStereoTypeByType(typeof(VariationAsset));

            foreach (var importedRequirementId in insertedRequirementIds)
            {
                Requirement importedRequirement = session.QueryEntity<Requirement>(importedRequirementId);
                // A requirement that cannot be loaded or has no package is skipped.
                if (importedRequirement == null || importedRequirement.Package == null)
                {
                    continue;
                }

                IPackage originalPackage = null;
                // The mapping ties the new entity's id to its source entity's uuid. The source
                // element is then queried by its Uuid property, and its owning package is taken as
                // the original package.
                if (importContextBase.InsertedEntityToSourceEntityUuidMapping.TryGetValue(importedRequirementId.Id, out var originalId))
                {
                    IElement queryResult = session.GetNHibernateSession().CreateCriteria(typeof(IElement)).Add(Restrictions.Eq("Uuid", new Guid(originalId))).List<IElement>().FirstOrDefault();
                    if (queryResult != null)
                    {
                        originalPackage = queryResult.GetOwnerAs<IPackage>();
                    }
                }

                if (originalPackage == null)
                {
                    // Without a known original package, all existing variation assets of the
                    // requirement's instance are deleted.
                    importedRequirement.Instance.VariationAssets.ForEach(session.Delete);
                }
                else
                {
                    // Otherwise only the assets whose variation point also appears among the
                    // original package's assets are deleted. For example, with the original
                    // package on point P and the requirement holding assets on P and Q, the P
                    // asset is deleted and the Q asset stays.
                    importedRequirement.Instance.VariationAssets
                        .Where(va => originalPackage.VariationAssets
                            .Any(ova => ova.Variation.VariationPoint == va.Variation.VariationPoint))
                            .ForEach(session.Delete);
                }
                
                // One new asset is created for each of the current package's variation assets,
                // carrying over its Variation. Both Parent and Asset point at the requirement
                // instance, and the Name is empty.
                foreach (var originalVa in importedRequirement.Package.VariationAssets)
                {
                    var newVa = new VariationAsset
                    {
                        Parent = importedRequirement.Instance,
                        Asset = importedRequirement.Instance,
                        Variation = originalVa.Variation,
                        Name = string.Empty,
                        StereoType = variationAssetStereoType
                    };

                    session.SaveOrUpdate(newVa);
                }
            }
        }
    }
}
