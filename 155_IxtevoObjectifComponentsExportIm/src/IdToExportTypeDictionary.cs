using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport
{
    /// <summary>
    /// A dictionary to find out if an Id needs to be exported and if it needs to be exported only a stub or the full entity
    /// </summary>
    public class IdToExportTypeDictionary
    {
        private readonly Dictionary<EntityIdentifier, ExportState> _idToExportTypeMapping = new Dictionary<EntityIdentifier, ExportState>();

        public long NumberOfFullOrStubEntries => _idToExportTypeMapping.Count;

        /// <summary>
        /// Add or update an exportState for the given ObjectId.
        /// </summary>
        /// <remarks>
        /// If the type was previously added as stub, it will be overwritten by full.
        /// If the type was previously added as full it will NOT be overwritten by stub or none.
        /// </remarks>
        /// <param name="entityIdentifier">The Identifier for the Entity for which the exportType applies</param>
        /// <param name="exportState">The type of export for the Id</param>
        public void AddOrUpdate(EntityIdentifier entityIdentifier, ExportState exportState)
        {
            // get existing value
            ExportState previousExportState;
            if (_idToExportTypeMapping.TryGetValue(entityIdentifier, out previousExportState))
            {
                // remove existing value
                _idToExportTypeMapping.Remove(entityIdentifier);
            }
            else
            {
                // ensure default value
                previousExportState = ExportState.None;
            }

            switch (exportState)
            {
                case ExportState.Full:
                    _idToExportTypeMapping.Add(entityIdentifier, ExportState.Full);
                    break;
                case ExportState.Stub:
                    if (previousExportState == ExportState.Full)
                    {
                        // keep Full, it is not overridden by Stub
                        _idToExportTypeMapping.Add(entityIdentifier, ExportState.Full);
                    }
                    else
                    {
                        _idToExportTypeMapping.Add(entityIdentifier, ExportState.Stub);
                    }
                    break;
                // None never adds a new entry; an existing one is put back unchanged.
                case ExportState.None:
                    // if the entity is in the dict, it will be overwritten (it only gets added again if it was already in)
                    if (previousExportState != ExportState.None)
                    {
                        _idToExportTypeMapping.Add(entityIdentifier, previousExportState);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// In a full system export every entity counts as exported, whatever the dictionary holds.
        /// </summary>
        public bool IsStubOrFullExport(EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            if (context.IsFullSystemExport)
            {
                return true;
            }

            ExportState exportState;
            return _idToExportTypeMapping.TryGetValue(entityIdentifier, out exportState)
                && (exportState == ExportState.Stub || exportState == ExportState.Full);
        }

        public bool IsFullExport(EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            if (context.IsFullSystemExport)
            {
                return true;
            }
            
            ExportState exportState;
            return _idToExportTypeMapping.TryGetValue(entityIdentifier, out exportState) && exportState == ExportState.Full;
        }

        public ExportState Get(EntityIdentifier entityIdentifier, ExportContextBase context)
        {
            if (context.IsFullSystemExport)
            {
                return ExportState.Full;
            }

            ExportState result;
            if (_idToExportTypeMapping.TryGetValue(entityIdentifier, out result))
            {
                return result;
            }

            return ExportState.None;
        }
    }
}
