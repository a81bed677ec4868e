/*
 * Carries the state shared across one ReqIF export. It holds the NHibernate and Ria sessions, the
 * exchange being built, type mappings, datatypes and spec types. It also collects three outputs as
 * the export runs: entity ids to export, file-product ids, and file contents keyed by path. Each
 * collector rejects duplicates, but each by a different rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ReqIfModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.ExportImport {
    public class ReqIfExportContext {
        public ISession NHibernateSession { get; set; }
        public RiaSession RiaSession { get; set; }
        public ReqIfExchange ReqIfExchange { get; set; }
        public IEnumerable<SpecTypeMappingViewData> Mappings { get; set; }

        /// <summary>
        /// Each read returns a new list copy, so later MarkForExport calls do not change a list a
        /// caller already holds.
        /// </summary>
        public IEnumerable<EntityId> EntitiesToExport => _idToExportList.ToList();
        public IEnumerable<EntityId> FileProductsToExport => _fileProductsToExport.ToList();
        /// <summary>
        /// The live dictionary itself is exposed, not a copy, so callers can change what gets
        /// exported.
        /// </summary>
        public Dictionary<string, byte[]> FileDataToExport => _fileDataToExport;
        public IEnumerable<DatatypeDefinition> Datatypes { get; set; }
        public IEnumerable<SpecType> SpecTypes { get; set; }

        private List<EntityId> _idToExportList = new List<EntityId>();
        private List<EntityId> _fileProductsToExport = new List<EntityId>();
        private Dictionary<string, byte[]> _fileDataToExport = new Dictionary<string, byte[]>();

        public void MarkForExport(IEnumerable<EntityId> entityIds) {
            foreach (EntityId curId in entityIds) {
                // Linear scan comparing ids without their version, so the same entity listed at
                // two versions is kept once, as the first id seen.
                if (_idToExportList.All(cur => !cur.EqualsIgnoreVersion(curId))) {
                    _idToExportList.Add(curId);
                }
            }
        }

        internal void MarkFileProductForExport(EntityId entityId) {
            // Duplicates are found with EntityId's normal equality, not the version-ignoring
            // comparison used by MarkForExport.
            if (!_fileProductsToExport.Contains(entityId)) {
                _fileProductsToExport.Add(entityId);
            }
        }

        internal void AddFileDataForExport(string path, byte[] data) {
            // Each path may be added only once; a second add for the same path throws instead of
            // replacing the data.
            if (_fileDataToExport.ContainsKey(path)) {
                throw new ArgumentException(string.Format("File data to export already contains the file '{0}'", path));
            }
            _fileDataToExport.Add(path, data);
        }
    }
}
