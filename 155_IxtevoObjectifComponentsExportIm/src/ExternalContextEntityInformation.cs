/*
 * Records references to external projects or organizations by xmi id. An identifier whose Id is
 * null goes to the missing map, any other to the existing map. Xmi ids that could not be resolved
 * at all go to a separate set. For each xmi id, the first identifier added to a map is kept.
 * Lookups check the missing map before the existing one. GetMissingExternalReferences reports both
 * missing and unresolvable ids.
 */
using System.Collections.Generic;
using System.Linq;
 
namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class ExternalContextEntityInformation
    {
        /// <summary>
        /// References whose identifier carries an Id, keyed by xmi id.
        /// </summary>
        private IDictionary<string, EntityImportIdentifier> existingExternalProjectOrOrganizationReferences = new Dictionary<string, EntityImportIdentifier>();
 
        /// <summary>
        /// References whose identifier has a null Id, keyed by xmi id.
        /// </summary>
        private IDictionary<string, EntityImportIdentifier> missingExternalProjectOrOrganizationReferences = new Dictionary<string, EntityImportIdentifier>();
 
        /// <summary>
        /// Xmi ids for which no identifier could be built.
        /// </summary>
        private HashSet<string> notResolvableEntityReferences = new HashSet<string>();
 
        public void AddExternalEntityReference(string xmiId, EntityImportIdentifier externalProjectOrOrganizationEntity)
        {
            // A null Id is what sorts a reference into the missing map.
            if (externalProjectOrOrganizationEntity.Id == null)
            {
                // Later adds for an xmi id already present are ignored, not replaced.
                if (!this.missingExternalProjectOrOrganizationReferences.ContainsKey(xmiId))
                {
                    this.missingExternalProjectOrOrganizationReferences.Add(xmiId, externalProjectOrOrganizationEntity);
                }
            }
            else if (!this.existingExternalProjectOrOrganizationReferences.ContainsKey(xmiId))
            {
                this.existingExternalProjectOrOrganizationReferences.Add(xmiId, externalProjectOrOrganizationEntity);
            }
        }
 
        /// <summary>
        /// A missing entry takes precedence if the same xmi id is in both maps.
        /// </summary>
        public bool TryGetExternalEntityReference(string xmiId, out EntityImportIdentifier externalProjectOrOrganizationEntity)
        {
            if (this.missingExternalProjectOrOrganizationReferences.TryGetValue(xmiId, out externalProjectOrOrganizationEntity))
            {
                return true;
            }
 
            return this.existingExternalProjectOrOrganizationReferences.TryGetValue(xmiId, out externalProjectOrOrganizationEntity);
        }
 
        /// <summary>
        /// True for a reference in either map. The unresolvable set is not checked.
        /// </summary>
        public bool ContainsReferenceForXmiId(string xmiId)
        {
            return this.missingExternalProjectOrOrganizationReferences.ContainsKey(xmiId) || this.existingExternalProjectOrOrganizationReferences.ContainsKey(xmiId);
        }
 
        public bool ContainsExistingReferenceForXmiId(string xmiId)
        {
            return this.existingExternalProjectOrOrganizationReferences.ContainsKey(xmiId);
        }
 
        /// <summary>
        /// Same lookup order as the other overload, but the stored identifier is handed back as an
        /// EntityIdentifier. Returns false and null when neither map holds the xmi id.
        /// </summary>
        public bool TryGetExternalEntityReference(string xmiId, out EntityIdentifier externalProjectOrOrganizationEntity)
        {
            externalProjectOrOrganizationEntity = null;
 
            if (this.missingExternalProjectOrOrganizationReferences.TryGetValue(xmiId, out var externalProjectOrOrganizationEntityIdentifier) 
                || this.existingExternalProjectOrOrganizationReferences.TryGetValue(xmiId, out externalProjectOrOrganizationEntityIdentifier))
            {
                externalProjectOrOrganizationEntity = externalProjectOrOrganizationEntityIdentifier;
            }
 
            return externalProjectOrOrganizationEntity != null;
        }
 
        public List<string> GetMissingExternalReferences()
        {
            // Union drops duplicates, so an xmi id found both in the missing map and in the
            // unresolvable set appears once.
            return this.missingExternalProjectOrOrganizationReferences.Keys.Union(this.notResolvableEntityReferences).ToList();
        }
 
        public void AddNotResolvableEntityIdentifier(string xmiId)
        {
            // The HashSet ignores repeated adds of the same xmi id.
            this.notResolvableEntityReferences.Add(xmiId);
        }
    }
}
