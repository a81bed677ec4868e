using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;

namespace Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport
{
    /// <summary>
    /// Import context of the live entities. On creation it registers one importer for every
    /// entity importer (a class deriving from EntityImportBase for this context) in the loaded
    /// assemblies (and, once a session is set, one EntityImport for each other mapped type); XMI
    /// elements find their importer by the entity's type name.
    /// </summary>
    public class ImportContext : ImportContextBase
    {
        private readonly Dictionary<string, IEntityImport> _importersByName = new Dictionary<string, IEntityImport>();

        public ImportContext()
        {
            foreach (var pair in EntitiesExportImport.FindHandlers(typeof(EntityImportBase<,>), GetType()))
            {
                var importer = (IEntityImport)Activator.CreateInstance(pair.Value);
                AddExporterInstance(pair.Key, importer);
                _importersByName[pair.Key.Name] = importer;
            }
        }

        /// <summary>
        /// Registers an EntityImport for each type the session maps that has no importer of its own,
        /// then initializes the importers.
        /// </summary>
        public override void Initialize()
        {
            foreach (var type in MappedEntity.MappedTypes(NHibernateSession).Where(t => !_importersByName.ContainsKey(t.Name)))
            {
                var importer = (IEntityImport)Activator.CreateInstance(typeof(EntityImport<>).MakeGenericType(type));
                AddExporterInstance(type, importer);
                _importersByName[type.Name] = importer;
            }
            base.Initialize();
        }

        /// <summary>Set for copy operations; the post-import services read it.</summary>
        public EntityDuplicationExportInfo EntityDuplicationExportInfo { get; set; }

        /// <summary>Null when no importer is registered for the name.</summary>
        public override IEntityImport GetImporterInstanceByName(string name)
        {
            IEntityImport importer;
            return name != null && _importersByName.TryGetValue(name, out importer) ? importer : null;
        }
    }
}
