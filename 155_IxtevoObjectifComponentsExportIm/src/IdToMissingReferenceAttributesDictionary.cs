/*
 * During import, records references that cannot be resolved yet. Each entry is keyed by the XMI id
 * of the missing target and lists which dependent entity (type, XMI id, attribute) needs it. Get
 * returns and drops the list for one id, so each list is consumed once. Remove purges one
 * dependent's pending needs across all targets. EnsureNoLeftoverReferences logs any remaining
 * entries and throws ImportException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using log4net;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    internal class IdToMissingReferenceAttributesDictionary
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IdToMissingReferenceAttributesDictionary));
        /// <summary>
        /// Keyed by the missing target's XMI id; a null key makes the Dictionary calls throw.
        /// </summary>
        private readonly Dictionary<string, Collection<MissingReferenceAttribute>> _idToIncompleteEntityMapping = new Dictionary<string, Collection<MissingReferenceAttribute>>();

        /// <summary>
        /// Duplicates are kept, so adding the same triple twice stores two records.
        /// </summary>
        public void Add(string entityXmiId, Type dependentEntityType, string dependentEntityXmiId, string dependentEntityAttributeName)
        {
            var missingReferenceAttribute = new MissingReferenceAttribute
            {
                DependentEntityType = dependentEntityType,
                DependentEntityXmiId = dependentEntityXmiId,
                DependentEntityAttributeName = dependentEntityAttributeName
            };

            Collection<MissingReferenceAttribute> attributeCollection;
            if (!_idToIncompleteEntityMapping.TryGetValue(entityXmiId, out attributeCollection))
            {
                attributeCollection = new Collection<MissingReferenceAttribute>();
                _idToIncompleteEntityMapping.Add(entityXmiId, attributeCollection);
            }

            attributeCollection.Add(missingReferenceAttribute);
        }

        // returns a collection and clears the dictionary for this xmiId so that a the same xmiId can be reused over and over again without accumulating missingReferenceAttributes
        public IEnumerable<MissingReferenceAttribute> Get(string xmiId)
        {
            Collection<MissingReferenceAttribute> result;
            if (_idToIncompleteEntityMapping.TryGetValue(xmiId, out result))
            {
                _idToIncompleteEntityMapping.Remove(xmiId);
                return result;
            }
            // An unknown id yields an empty collection, never null.
            return new Collection<MissingReferenceAttribute>();
        }

        public IEnumerable<string> GetMissingReferenceXmiIds()
        {
            // A live view of the keys; copy it before calling Get or Remove while enumerating,
            // otherwise enumeration throws.
            return _idToIncompleteEntityMapping.Keys;
        }

        public void EnsureNoLeftoverReferences()
        {
            if (HasLeftoverReferences())
            {
                LogMissingReferences();
                throw new ImportException("EntityExportImportBase_Exception_LeftOverReferences");
            }
        }

        public bool HasLeftoverReferences()
        {
            return _idToIncompleteEntityMapping.Count > 0;
        }

        public void Clear()
        {
            _idToIncompleteEntityMapping.Clear();
        }

        public void Remove(string dependentEntityXmiId)
        {
            // Walks positions from last to first and fetches each with ElementAt, so no enumerator
            // is live while keys are removed. Each ElementAt scans from the start, so the cost
            // grows quadratically with the number of keys.
            for (int index = _idToIncompleteEntityMapping.Count - 1; index >= 0; --index)
            {
                var incompleteEntityMapping = _idToIncompleteEntityMapping.ElementAt(index);
                // ToList snapshots the matches before they are removed from the same collection.
                var missingReferencesToBeRemoved = incompleteEntityMapping.Value.Where(map => map.DependentEntityXmiId == dependentEntityXmiId).ToList();
                foreach (var removeReference in missingReferencesToBeRemoved)
                {
                    incompleteEntityMapping.Value.Remove(removeReference);
                }

                // An emptied list drops its key, so HasLeftoverReferences counts only targets that
                // are still needed.
                if (incompleteEntityMapping.Value.Count == 0)
                {
                    _idToIncompleteEntityMapping.Remove(incompleteEntityMapping.Key);
                }
            }
        }

        private void LogMissingReferences()
        {
            foreach (var keyValuePair in _idToIncompleteEntityMapping)
            {
                Log.WarnFormat("Missing reference info for xmiId: {0}", keyValuePair.Key);
                foreach (MissingReferenceAttribute referenceAttribute in keyValuePair.Value)
                {
                    Log.WarnFormat("    dependentEntityType: {0}, dependentEntityXmiId: {1}, dependentEntityAttributeName: {2}", referenceAttribute.DependentEntityType.FullName, referenceAttribute.DependentEntityXmiId, referenceAttribute.DependentEntityAttributeName);
                }
            }
        }
    }

    /// <summary>
    /// One pending need: the dependent entity, its XMI id, and the attribute that waits for the
    /// missing target.
    /// </summary>
    public class MissingReferenceAttribute
    {
        public Type DependentEntityType { get; set; }

        public string DependentEntityXmiId { get; set; }

        public string DependentEntityAttributeName { get; set; }
    }
}
