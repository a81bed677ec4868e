using System;
using System.Collections.Generic;
using System.Globalization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ArtefactImportData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ArtefactImportServices
{
    /// <summary>
    /// Imports one artefact type. Init must be called before any other member, and
    /// PostImportArtefacts runs once after all rows have been imported.
    /// </summary>
    public interface IArtefactImporter
    {

        Type ArtefactType { get; }

        /// <summary>
        /// Unit used to interpret workload values in the imported data.
        /// </summary>
        WorkloadUnit WorkloadUnit { get; set; }

        /// <summary> Specifies whether new artefacts should be created during the import. </summary>
        bool CreateNewArtefacts { get; set; }

        /// <summary> Specifies whether existing artefacts should be updated during the import. </summary>
        bool ChangeExistingArtefacts { get; set; }

        /// <summary>
        /// Receives the per-row entries returned by ImportArtefact.
        /// </summary>
        ArtefactImportLog ArtefactImportLog { get; set; }

        /// <summary>
        /// Culture used to parse numbers and dates from the imported strings.
        /// </summary>
        CultureInfo ImportingDataCultureInfo { get; set; }

        /// <summary>
        /// Performs the initialization after instantiation and before calls to other methods 
        /// </summary>
        /// <param name="session"></param>
        /// <param name="importingDataCultureInfo"></param>
        /// <param name="artefactIdentifierPropertyName">Name of the unique identifier of the artefact. Should be used to identify the artefact in an update operation.</param>
        /// <param name="targetOwnerForNewArtefacts"></param>
        /// <param name="workloadUnit"></param>
        /// <param name="createNewArtefacts"></param>
        /// <param name="changeExistingArtefacts"></param>
        /// <param name="userDefaultArtefactTypeName">This name specifies which type is the default one for this user</param>
        void Init(RiaSession session, CultureInfo importingDataCultureInfo, string artefactIdentifierPropertyName,
            IElement targetOwnerForNewArtefacts, WorkloadUnit workloadUnit, bool createNewArtefacts,
            bool changeExistingArtefacts, string userDefaultArtefactTypeName);

        /// <summary>
        /// Imports an artefact into Objectif.
        /// </summary>
        /// <param name="valuesFromExcel">The imported values which come from excel. Dictionary contains key: property name and value: value of the property which came from excel</param>
        /// <param name="artefactImportLogEntry"></param>
        /// <returns>True if artefact was imported successfully</returns>
        bool ImportArtefact(Dictionary<string, string> valuesFromExcel, out ArtefactImportLogEntry artefactImportLogEntry);

        /// <summary>
        /// Imports an artefact into Objectif.
        /// </summary>
        /// <param name="valuesFromExcel">The imported values which come from excel. Dictionary contains key: property name and value: value of the property which came from excel</param>
        /// <param name="artefactImportLogEntry"></param>
        /// <param name="createdOrUpdatedArtefact">Is null if no artefact was created or updated</param>
        /// <returns>True if artefact was imported successfully</returns>
        bool ImportArtefact(Dictionary<string, string> valuesFromExcel, out ArtefactImportLogEntry artefactImportLogEntry, out object createdOrUpdatedArtefact);

        /// <summary>
        /// Is called after all artefacts have been imported. The implementation may do additional checks or changes on the artefacts if necessary.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="artefacts">All newly created or changed artefacts</param>
        /// <param name="targetOwner"></param>
        void PostImportArtefacts(RiaSession session, IEnumerable<Object> artefacts, IElement targetOwner);
    }
}
