using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaAssemblyService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    /// <summary>
    /// Maps artefact type full names to meta info service types found by scanning assemblies. Each
    /// lookup creates a new service, which still needs Init before use.
    /// </summary>
    public static class ArtefactMetaInfoServicesFactory
    {
        #region Predefined Types

        private static readonly object KnownArtefactMetaInfoServiceInfosLockObjectartefact = new object();

        /// <summary>
        /// This dictionary contains implementers of the interface IArtefactMetaInfoService. The dictionary is indexed with the
        /// full name of the artefact type
        /// which is supported by the import itself.
        /// </summary>
        private static readonly Dictionary<string, TypeInfo> KnownArtefactMetaInfoServiceInfosByFullName =
            new Dictionary<string, TypeInfo>();

        /// <summary>
        /// Static constructor of the class.
        /// </summary>
        static ArtefactMetaInfoServicesFactory()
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
            // Each service is created here only to read its ArtefactType; the dictionary keeps the
            // type info, not this instance. Every implementer needs a usable default constructor,
            // because an exception here fails the static constructor and makes the class unusable.
            foreach (var artifactMetaInfoServiceInfo in AssemblyReader.GetExportedNonAbstractClasses(
                         new Type[]
                         {
                             typeof(IArtefactMetaInfoService)
                         },
                         AssemblySearchOption.ComponentsDirectories | AssemblySearchOption.ApplicationDirectory))
            {
                var artefactMetaInfoService =
                    (IArtefactMetaInfoService) artifactMetaInfoServiceInfo.InvokeDefaultConstructor();

                var artefactTypeFullName = artefactMetaInfoService.ArtefactType.FullName;
                // A type without a full name cannot be used as a key, so its service is skipped.
                if (string.IsNullOrEmpty(artefactTypeFullName))
                {
                    continue;
                }

                lock (KnownArtefactMetaInfoServiceInfosLockObjectartefact)
                {
                    // This uses the indexer instead of Add, so if two services report the same
                    // artefact type, the one scanned last wins rather than throwing.
                    KnownArtefactMetaInfoServiceInfosByFullName[artefactTypeFullName] =
                        artifactMetaInfoServiceInfo;
                }
            }
        }

        /// <summary>
        /// Tries to create a new instance of the IArtefactMetaInfoService interface with the help of the requested type's
        /// assembly qualified type name that was created with libraryType.Assembly.QualifiedName.
        /// </summary>
        /// <param name="artefactTypeFullName">The requested artefact type's full name.</param>
        /// <param name="artefactMetaInfoService">The new instance of the IArtefactMetaInfoService implementer.</param>
        /// <returns>True, if the IArtefactMetaInfoService implementer for the requested type could be found, false otherwise.
        /// </returns>
        public static bool TryGetArtefactMetaInfoService(string artefactTypeFullName,
            out IArtefactMetaInfoService artefactMetaInfoService)
        {
            artefactMetaInfoService = null;

            lock (KnownArtefactMetaInfoServiceInfosLockObjectartefact)
            {
                if (KnownArtefactMetaInfoServiceInfosByFullName.TryGetValue(artefactTypeFullName,
                        out var artefactMetaInfoServiceInfo))
                {
                    // The new instance has no session yet; the caller must call Init before asking
                    // it for property infos.
                    artefactMetaInfoService =
                        (IArtefactMetaInfoService) artefactMetaInfoServiceInfo.InvokeDefaultConstructor();
                }
            }

            return artefactMetaInfoService != null;
        }

        #endregion
    }
}
