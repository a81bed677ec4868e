/*
 * Writes and reads variant merge information in an ImportContext's VariantSourceToTargetOwnerPair
 * dictionary. SetVariantMergeInfo stores a single entry keyed by the variant source Guid as a
 * string. Its value pairs the variant and parent information, each rebuilt with the entity queried
 * by id and the hierarchical ids copied from the originals. TryGetVariantMergeInfo reads that
 * entry back.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.Helpers
{
	internal static class ImportContextHelper
	{
		/// <summary>
		/// The out values start as an empty Guid and nulls, so they are defined on a false return.
		/// The method fails when the dictionary is null or does not hold exactly one entry, when
		/// the key is null or not a Guid, when the pair is default, or when either side is not
		/// VariantEntityInformation.
		/// </summary>
		public static bool TryGetVariantMergeInfo(this ImportContext importContext, out Guid variantSource, out VariantEntityInformation variantInfo, out VariantEntityInformation variantParentInfo)
		{
			variantSource = Guid.Empty;
			variantInfo = null;
			variantParentInfo = null;
			if (importContext.VariantSourceToTargetOwnerPair == null || importContext.VariantSourceToTargetOwnerPair.Count != 1)
			{
				return false;
			}
			KeyValuePair<string, KeyValuePair<object, object>> first = importContext.VariantSourceToTargetOwnerPair.First();
			if (first.Key == null || EqualityComparer<KeyValuePair<object, object>>.Default.Equals(first.Value, default(KeyValuePair<object, object>)))
			{
				return false;
			}
			if (!Guid.TryParse(first.Key, out variantSource))
			{
				return false;
			}
			variantInfo = (first.Value.Key as VariantEntityInformation);
			variantParentInfo = (first.Value.Value as VariantEntityInformation);
			return variantInfo != null && variantParentInfo != null;
		}

		public static void SetVariantMergeInfo(this ImportContext importContext, RiaSession contextSession, Guid variantSource, VariantEntityInformation originalVariantInfo, long variantId, VariantEntityInformation originalVariantParentInfo, long variantParentId)
		{
			IElement arg = contextSession.QueryEntity<IElement>(variantId);
			IElement arg2 = contextSession.QueryEntity<IElement>(variantParentId);
			// A new dictionary discards any earlier entries, which leaves the single entry that
			// TryGetVariantMergeInfo requires.
			importContext.VariantSourceToTargetOwnerPair = new Dictionary<string, KeyValuePair<object, object>>();
			VariantEntityInformation key = new VariantEntityInformation
			{
				Entity = arg,
				HierarchicalEntityId = originalVariantInfo.HierarchicalEntityId,
				HierarchicalEntityTypeId = originalVariantInfo.HierarchicalEntityTypeId,
				HierarchicalOwnerId = originalVariantInfo.HierarchicalOwnerId
			};
			VariantEntityInformation value = new VariantEntityInformation
			{
				Entity = arg2,
				HierarchicalEntityId = originalVariantParentInfo.HierarchicalEntityId,
				HierarchicalEntityTypeId = originalVariantParentInfo.HierarchicalEntityTypeId,
				HierarchicalOwnerId = originalVariantParentInfo.HierarchicalOwnerId
			};
			// Guid.ToString() gives the hyphenated format, which Guid.TryParse reads back when the
			// entry is retrieved.
			importContext.VariantSourceToTargetOwnerPair.Add(variantSource.ToString(), new KeyValuePair<object, object>(key, value));
		}
	}
}
