using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    /// <summary>
    /// Maps artefact type full names to importer types found by scanning assemblies. Each lookup
    /// creates a new importer, so callers never share importer state.
    /// </summary>
    public static class ArtefactImportersFactory
    {
        #region Predefined Types

        private static readonly object KnownArtefactImporterInfosLockObject = new object();

        /// <summary>
        /// This dictionary contains implementers of the interface IArtefactImporter. The dictionary is indexed with the full name of the artefact type
        /// which is supported by the importer itself.
        /// </summary>
        private static readonly Dictionary<string, TypeInfo> KnownArtefactImporterInfosByFullName =
            new Dictionary<string, TypeInfo>();

        /// <summary>
        /// Static constructor of the class.
        /// </summary>
        static ArtefactImportersFactory()
        {
            try
            {
                Init();
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion

        #region Service methods

        /// <summary>
        /// Dummy static method that may be called before calling any other methods.
        /// </summary>
        public static void ForceInitialize()
        {
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the factory.
        /// </summary>
        private static void Init()
        {
            // Each importer is created here only to read its ArtefactType; the dictionary keeps
            // the type info, not this instance. Every implementer needs a usable default
            // constructor, because an exception here fails the static constructor and makes the
            // whole class unusable.
            foreach (var artefactImporterInfo in AssemblyReader.GetExportedNonAbstractClasses(
                         new Type[]
                         {
                             typeof(IArtefactImporter)
                         },
                         AssemblySearchOption.ComponentsDirectories | AssemblySearchOption.ApplicationDirectory))
            {
                var artefactImporter = (IArtefactImporter) artefactImporterInfo.InvokeDefaultConstructor();
                var artefactTypeFullName = artefactImporter.ArtefactType.FullName;
                // A type without a full name cannot be used as a key, so its importer is skipped.
                if (string.IsNullOrEmpty(artefactTypeFullName))
                {
                    continue;
                }

                lock (KnownArtefactImporterInfosLockObject)
                {
                    // This uses the indexer instead of Add, so if two importers report the same
                    // artefact type, the one scanned last wins rather than throwing.
                    KnownArtefactImporterInfosByFullName[artefactTypeFullName] = artefactImporterInfo;
                }
            }
        }

        /// <summary>
        /// Tries to create a new instance of the IArtefactImporter interface with the help of the requested type's
        /// assembly qualified type name that was created with libraryType.Assembly.QualifiedName.
        /// </summary>
        /// <param name="artefactTypeFullName">The requested artefact type's full name.</param>
        /// <param name="artefactImporter">The new instance of the IArtefactImporter implementer.</param>
        /// <returns>True, if the IArtefactImporter implementer for the requested type could be found, false otherwise.
        /// </returns>
        public static bool TryGetArtefactImporter(string artefactTypeFullName,
            out IArtefactImporter artefactImporter)
        {
            artefactImporter = null;

            lock (KnownArtefactImporterInfosLockObject)
            {
                if (KnownArtefactImporterInfosByFullName.TryGetValue(artefactTypeFullName,
                        out var artefactImporterInfo))
                {
                    // Returns a new instance per call, built from the stored type info.
                    artefactImporter = (IArtefactImporter) artefactImporterInfo.InvokeDefaultConstructor();
                }
            }

            return artefactImporter != null;
        }
        #endregion
    }
}
