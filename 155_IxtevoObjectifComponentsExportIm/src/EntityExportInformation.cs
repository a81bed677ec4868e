/*
 * Tracks the export decision for each entity during an export. A dictionary maps each
 * EntityIdentifier to an ExportInformation record holding an ExportState, an exported flag and
 * child identifiers grouped by collection name. AddOrUpdateExportState only ever raises an entry's
 * state: Stub never lowers Full, and None removes the entry. Children can be attached or read only
 * for an entity that is already in the dictionary. MarkAsExported sets the flag, which takes the
 * entity out of RemainingEntitiesToExport.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    public class EntityExportInformation
    {
        /// <summary>
        /// Lookups go through EntityIdentifier.Equals/GetHashCode, which use only Type and the
        /// string form of Id. Two identifiers with the same Type and Id therefore hit the same
        /// record even if their XMI or hierarchical fields differ.
        /// </summary>
        private readonly Dictionary<EntityIdentifier, ExportInformation> _idToExportTypeMapping = new Dictionary<EntityIdentifier, ExportInformation>();

        /// <summary>
        /// Counts every record whether or not it has been exported; entries set to ExportState.None
        /// have been removed and are not counted.
        /// </summary>
        public long NumberOfFullOrStubEntries => _idToExportTypeMapping.Count;

        /// <summary>
        /// Lazily enumerates the live dictionary, so callers must materialise it (for example with
        /// ToList) before calling AddOrUpdateExportState in the same loop. Otherwise the Dictionary
        /// enumerator throws InvalidOperationException.
        /// </summary>
        public IEnumerable<EntityIdentifier> RemainingEntitiesToExport
            => _idToExportTypeMapping
                .Where(map => !map.Value.IsExported)
                .Select(map => map.Key);

        /// <summary>
        /// Includes Full entries whether or not they are already exported; Stub entries never
        /// appear here.
        /// </summary>
        public IEnumerable<EntityIdentifier> EntitiesToExportFully
            => _idToExportTypeMapping
                .Where(map => map.Value.ExportState == ExportState.Full)
                .Select(map => map.Key);

        /// <summary>
        /// Transitions: an unknown entity becomes Full or Stub; Stub is raised to Full; Full stays
        /// Full when Stub is requested; any state given None is removed. For example, Stub, then
        /// Full, then Stub leaves Full. An upgrade mutates the existing record, so its IsExported
        /// flag and collected children survive.
        /// </summary>
        public void AddOrUpdateExportState(EntityIdentifier entityIdentifier, ExportState exportState)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            // lookup existing value
            ExportInformation exportInformation = null;
            if (_idToExportTypeMapping.ContainsKey(entityIdentifier))
            {
                exportInformation = _idToExportTypeMapping[entityIdentifier];
            }

            switch (exportState)
            {
                case ExportState.Full:
                    if (exportInformation != null)
                    {
                        // there is already an entry, set it to full
                        exportInformation.ExportState = ExportState.Full;
                    }
                    else
                    {
                        // there is no entry, add a new one with full
                        exportInformation = new ExportInformation() { ExportState = ExportState.Full };
                        _idToExportTypeMapping.Add(entityIdentifier, exportInformation);
                    }
                    break;
                case ExportState.Stub:
                    if (exportInformation != null)
                    {
                        // Only a record still at None is raised to Stub; an existing Stub or Full
                        // record is left as it is.
                        if (exportInformation.ExportState == ExportState.None)
                        {
                        // there is already an entry without an export, set it to stub
                            exportInformation.ExportState = ExportState.Stub;
                        }
                    }
                    else
                    {
                        // there is no entry yet, add one with stub
                        exportInformation = new ExportInformation { ExportState = ExportState.Stub };
                        _idToExportTypeMapping.Add(entityIdentifier, exportInformation);
                    }
                    break;
                case ExportState.None:
                    if (exportInformation != null)
                    {
                        // remove the entry
                        _idToExportTypeMapping.Remove(entityIdentifier);
                    }
                    break;
                default:
                    // Reached only for an ExportState value outside Full, Stub and None, such as
                    // an integer cast to the enum.
                    throw new Exception("Unknown export state.");
            }
        }

        /// <summary>
        /// True for any stored record, whatever its state; there is no explicit null check, so a
        /// null key makes Dictionary.ContainsKey throw ArgumentNullException.
        /// </summary>
        public bool IsMarkedForExport(EntityIdentifier entityIdentifier) => _idToExportTypeMapping.ContainsKey(entityIdentifier);

        public bool IsStubOrFullExport(EntityIdentifier entityIdentifier)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            // An unknown entity yields false rather than an exception.
            return _idToExportTypeMapping.ContainsKey(entityIdentifier)
                && (_idToExportTypeMapping[entityIdentifier].ExportState == ExportState.Stub
                    || _idToExportTypeMapping[entityIdentifier].ExportState == ExportState.Full);
        }

        public bool IsFullExport(EntityIdentifier entityIdentifier)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            return _idToExportTypeMapping.ContainsKey(entityIdentifier)
                && _idToExportTypeMapping[entityIdentifier].ExportState == ExportState.Full;
        }

        /// <summary>
        /// An unknown entity reports None, so None here means the entity was never marked or was
        /// removed.
        /// </summary>
        public ExportState GetExportState(EntityIdentifier entityIdentifier)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            if (_idToExportTypeMapping.ContainsKey(entityIdentifier))
            {
                return _idToExportTypeMapping[entityIdentifier].ExportState;
            }

            return ExportState.None;
        }

        /// <summary>
        /// The parent must already have a record, otherwise ExportException is thrown. Children
        /// live on that record and disappear if the parent is later set to None.
        /// </summary>
        public void AddChildEntityIdentifier(EntityIdentifier entityIdentifier, string childCollectionName, EntityIdentifier childEntityIdentifier)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            if (childCollectionName == null)
            {
                throw new ArgumentNullException("childCollectionName");
            }

            if (childEntityIdentifier == null)
            {
                throw new ArgumentNullException("childEntityIdentifier");
            }

            if (!_idToExportTypeMapping.ContainsKey(entityIdentifier))
            {
                throw new ExportException(string.Format("Entity '{0}' unknown.", entityIdentifier));
            }

            _idToExportTypeMapping[entityIdentifier].ChildrenExportInformation.AddChildEntity(childCollectionName, childEntityIdentifier);
        }

        public IList<EntityIdentifier> GetChildrenIdentifiers(EntityIdentifier entityIdentifier, string childCollectionName)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            if (childCollectionName == null)
            {
                throw new ArgumentNullException("childCollectionName");
            }

            ExportInformation exportInformation;
            if (!_idToExportTypeMapping.TryGetValue(entityIdentifier, out exportInformation))
            {
                throw new ExportException(string.Format("Entity '{0}' unknown.", entityIdentifier));
            }

            var identifiers = new List<EntityIdentifier>();
            // A record whose state is neither Full nor Stub makes this throw instead of returning
            // an empty list.
            switch (exportInformation.ExportState)
            {
                case ExportState.Full:
                case ExportState.Stub:
                    identifiers.AddRange(exportInformation.ChildrenExportInformation.GetChildEntitiesByCollectionName(childCollectionName));
                    break;
                default:
                    throw new Exception("Unknown export state.");
            }

            // The list is a fresh copy, so callers can modify it without touching the stored
            // children.
            return identifiers;
        }

        /// <summary>
        /// An unknown identifier is ignored without error. Nothing here resets the flag, so the
        /// entity stays out of RemainingEntitiesToExport until its record is removed and added
        /// again.
        /// </summary>
        public void MarkAsExported(EntityIdentifier entityIdentifier)
        {
            if (entityIdentifier == null)
            {
                throw new ArgumentNullException("entityIdentifier");
            }

            if (_idToExportTypeMapping.ContainsKey(entityIdentifier))
            {
                _idToExportTypeMapping[entityIdentifier].IsExported = true;
            }
        }
    }
}
