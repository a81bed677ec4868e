/*
 * Parks the XMI of entities whose import has to wait on another entity, keyed by that entity's old
 * XMI id. Add stores the element's outer XML as a string, together with its parent, the parent's
 * child property name and its import mode. Get returns and forgets the list for an id. Remove
 * drops a single parked entry matched by dependent id and parent. EnsureNoLeftoverReferences logs
 * and throws ImportException if anything is still parked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using log4net;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// A dictionary to get unsaved entities by Id. 
    /// </summary>
    internal class IdToUnsavedEntitiesDictionary
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(IdToUnsavedEntitiesDictionary));
        private readonly Dictionary<string, Collection<UnsavedEntity>> _idToUnsavedEntityMapping = new Dictionary<string, Collection<UnsavedEntity>>();

        public void Add(string oldId, string dependentEntityOldId, EntityIdentifier dependentEntityParent, string dependentEntityParentChildPropertyName, ElementImportMode dependentEntityImportMode, XmlReader xmlReader)
        {
            // ReadOuterXml consumes the current element and moves the reader past it, so the
            // caller's position advances. If the reader is not on an element or attribute, the
            // result is an empty string and the reader does not move.
            string xmi = xmlReader.ReadOuterXml();
            var referenceAttribute = new UnsavedEntity
            {
                DependentEntityXmiId = dependentEntityOldId,
                DependentEntityParent = dependentEntityParent,
                DependentEntityParentChildPropertyName = dependentEntityParentChildPropertyName,
                DependentEntityImportMode = dependentEntityImportMode,
                Xmi = xmi
            };

            Collection<UnsavedEntity> attributeCollection;
            if (!_idToUnsavedEntityMapping.TryGetValue(oldId, out attributeCollection))
            {
                attributeCollection = new Collection<UnsavedEntity>();
                _idToUnsavedEntityMapping.Add(oldId, attributeCollection);
            }

            // No duplicate check is made; each call adds another entry.
            attributeCollection.Add(referenceAttribute);
        }

        // returns a collection and clears the dictionary for this xmiId so that a the same oldId can be reused over and over again without accumulating unsavedEntities
        public IEnumerable<UnsavedEntity> Get(string oldId)
        {
            Collection<UnsavedEntity> result;
            if (_idToUnsavedEntityMapping.TryGetValue(oldId, out result))
            {
                _idToUnsavedEntityMapping.Remove(oldId);
                return result;
            }
            // An unknown id yields an empty collection, never null.
            return new Collection<UnsavedEntity>();
        }

        public void Remove(string oldId, string dependentEntityOldId, EntityIdentifier dependentEntityParent, XmlReader xmlReader)
        {
            Collection<UnsavedEntity> result;
            if (!_idToUnsavedEntityMapping.TryGetValue(oldId, out result))
            {
                return;
            }

            // Removes only the first match. Parents are compared with ==, which for
            // EntityIdentifier is reference equality because only Equals is overridden, so a
            // separate instance with the same type and id does not match.
            UnsavedEntity unsavedEntity = result.FirstOrDefault(e => e.DependentEntityXmiId == dependentEntityOldId && e.DependentEntityParent == dependentEntityParent);
            if (unsavedEntity != null)
            {
                result.Remove(unsavedEntity);
            }

            // An emptied list drops its key, so HasLeftoverReferences counts only ids that still
            // have parked entries.
            if (result.Count == 0)
            {
                _idToUnsavedEntityMapping.Remove(oldId);
            }
        }

        public IEnumerable<string> GetMissingReferenceXmiIds()
        {
            // A live view of the keys; copy it before mutating the dictionary while enumerating.
            return _idToUnsavedEntityMapping.Keys;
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
            return _idToUnsavedEntityMapping.Count > 0;
        }

        public void Clear()
        {
            _idToUnsavedEntityMapping.Clear();
        }

        private void LogMissingReferences()
        {
            foreach (var keyValuePair in _idToUnsavedEntityMapping)
            {
                Log.WarnFormat("Unsaved entity info for xmiId: {0}", keyValuePair.Key);
                foreach (UnsavedEntity referenceAttribute in keyValuePair.Value)
                {
                    // The parent may be null, in which case the hierarchical XMI id is left out of
                    // the log line.
                    if (referenceAttribute.DependentEntityParent != null)
                    {
                        Log.WarnFormat("    dependentEntityXmiId: {0}, dependentEntityParentChildPropertyName: {1}, dependentEntityParentHierarchicalXmiId: {2}", referenceAttribute.DependentEntityXmiId, referenceAttribute.DependentEntityParentChildPropertyName, referenceAttribute.DependentEntityParent.HierarchicalXmiId);
                    }
                    else
                    {
                        Log.WarnFormat("    dependentEntityXmiId: {0}, dependentEntityParentChildPropertyName: {1}", referenceAttribute.DependentEntityXmiId, referenceAttribute.DependentEntityParentChildPropertyName);
                    }
                }
            }
        }
    }

    /// <summary>
    /// One parked element: its raw XMI, where it belongs (dependent XMI id, parent and the parent's
    /// child property name), and how it is to be imported.
    /// </summary>
    public class UnsavedEntity
    {
        public string DependentEntityXmiId { get; set; }

        public EntityIdentifier DependentEntityParent { get; set; }

        public string DependentEntityParentChildPropertyName { get; set; }

        public ElementImportMode DependentEntityImportMode { get; set; }

        public string Xmi { get; set; }
    }
}
