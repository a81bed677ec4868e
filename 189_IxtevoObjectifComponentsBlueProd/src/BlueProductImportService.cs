/*
 * Serves three operations of a product import from an Oracle database, and ExecuteCommand picks
 * one by an operation id string. ConnectAndQueryProjects takes the single dialog view data and
 * checks its content directory. It then probes the schema, reads the projects and returns the same
 * dialog object with a name-sorted project list and IsConnected set. ImportBlueProduct needs that
 * flag and a nonzero SelectedProjectId, so the connect call has to come first. It checks the
 * directory again and passes the work to ProductImporter under the session's active project.
 * GetImportInfo reads a status string that the session holds under a fixed key and reports whether
 * it carries a warning marker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Import;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using log4net;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices
{
public class BlueProductImportService : IModelService
{
    private static readonly ILog logger = LogManager.GetLogger(typeof(BlueProductImportService));

    public ViewData ConnectAndQueryProjects(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        // Exactly one input is accepted. Null, empty or several view datas all fail here, with the
        // same message as a wrong type below.
        if (inputViewDatas == null || inputViewDatas.Count() != 1)
        {
            throw new Exception(string.Format("Parameter {0} is not correct.", "inputViewDatas"));
        }
        BlueProductImportDialogData blueProductImportDialogData = inputViewDatas.First() as BlueProductImportDialogData;
        if (blueProductImportDialogData == null)
        {
            throw new Exception(string.Format("Parameter {0} is not correct.", "inputViewDatas"));
        }
        // Checked before any database work, so a blank or missing content path fails without
        // opening a connection.
        CheckDirectoryAccess(blueProductImportDialogData.ContentPath);
        // The connection string is built from the dialog's own fields and nothing is kept between
        // calls. ImportBlueEntities builds it again from the dialog it receives.
        string connectionString = ConnectionStringBuilder.GetConnectionString(blueProductImportDialogData);
        SchemaReader schemaReader = new SchemaReader(connectionString, blueProductImportDialogData.OracleSchema);
        // Run only for its effect, because the scalar result is discarded. If the schema query
        // throws, the call stops before any project is read.
        schemaReader.ExecuteScalar();
        IList<ProjectInfo> list = new ProjectReader(connectionString, blueProductImportDialogData.OracleSchema).ExecuteReader();
        // Each ProjectInfo becomes a BlueProjectViewData, and the list is sorted by project name,
        // so projects read as "B", "A" come back as "A", "B".
        blueProductImportDialogData.BlueProjects = new ViewDataCollection<BlueProjectViewData>((from p in list.Select(GetProjectData)
                                                                                               orderby p.ProjectName
                                                                                               select p).ToList());
        // The dialog carries this flag back to the caller, and ImportBlueProduct refuses to run
        // unless it comes back set.
        blueProductImportDialogData.IsConnected = true;
        return blueProductImportDialogData;
    }

    public ViewData ImportBlueProduct(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        logger.Info("Executing in-Step BLUE Import.");
        if (inputViewDatas == null || inputViewDatas.Count() != 1)
        {
            throw new Exception(string.Format("Parameter {0} is not correct.", "inputViewDatas"));
        }
        BlueProductImportDialogData blueProductImportDialogData = inputViewDatas.First() as BlueProductImportDialogData;
        if (blueProductImportDialogData == null)
        {
            throw new Exception(string.Format("Parameter {0} is not correct.", "inputViewDatas"));
        }
        // Both values are set only by a prior ConnectAndQueryProjects result and a project choice.
        // A project id of zero is treated as no selection.
        if (!blueProductImportDialogData.IsConnected || blueProductImportDialogData.SelectedProjectId == 0L)
        {
            throw new Exception(string.Format("Parameter {0} is not correctly initialized.", "inputViewDatas"));
        }
        // The directory is checked again on this call, so the import does not start against a path
        // that no longer exists.
        CheckDirectoryAccess(blueProductImportDialogData.ContentPath);
        ImportBlueEntities(session, blueProductImportDialogData);
        logger.Info("Executing in-Step BLUE Import finished.");
        // No view data is returned; success shows only as the absence of an exception.
        return null;
    }

    public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        ViewData viewData = null;
        // Ids are matched case-sensitively; any other id, null included, falls to the throwing
        // default.
        switch (operationId)
        {
            case "ConnectAndQueryProjects":
                viewData = ConnectAndQueryProjects(session, contextEntity, inputViewDatas, filter);
                break;
            case "ImportBlueProduct":
                viewData = ImportBlueProduct(session, contextEntity, inputViewDatas, filter);
                break;
            case "GetImportInfo":
                viewData = GetImportInfo(session, contextEntity, inputViewDatas, filter);
                break;
            default:
                throw new Exception($"Unknown operation id: {operationId}");
        }
        return viewData;
    }

    private void ImportBlueEntities(RiaSession session, BlueProductImportDialogData dialogData)
    {
        string connectionString = ConnectionStringBuilder.GetConnectionString(dialogData);
        // The importer is only created when the session has an active project.
        if (session.GetProject() == null)
        {
            throw new Exception("There is no active instance of the project.");
        }
        ProductImporter productImporter = new ProductImporter(session, connectionString, dialogData.OracleSchema, dialogData.SelectedProjectId, dialogData.ContentPath);
        productImporter.Import();
    }

    private static BlueProjectViewData GetProjectData(ProjectInfo context)
    {
        return new BlueProjectViewData
        {
            ProjectId = context.Identifier,
            ProjectName = context.Name,
            ProjectState = context.CompletionState
        };
    }

    /// <summary>
    /// Both failures throw a pipe-separated message made of a marker and a resource key. A null,
    /// empty or whitespace-only path gets the first key; a path whose directory does not exist gets
    /// the second key followed by the path.
    /// </summary>
    private static void CheckDirectoryAccess(string path)
    {
        if (string.IsNullOrWhiteSpace(path))
        {
            throw new Exception(string.Format("_MESSAGE_|{0}", "BlueProductImportService_Exceptions_ContentPathEmpty"));
        }
        if (!new DirectoryInfo(path).Exists)
        {
            throw new Exception(string.Format("_MESSAGE_|{0}|{1}", "BlueProductImportService_Exceptions_ContentPathNotAccessible", path));
        }
    }

    public ViewData GetImportInfo(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
    {
        logger.Info("Executing reading of import status.");
        ImportStatusViewData importStatusViewData = new ImportStatusViewData();
        // Missing, empty or whitespace-only session data leaves HasWarnings at its default. A
        // value that contains the marker anywhere in the string sets it.
        if (session.TryGetExtendedSessionData<string>("BLUEIMPORT", out var value) && !string.IsNullOrWhiteSpace(value))
        {
            if (value.Contains("[WARNING]"))
            {
                importStatusViewData.HasWarnings = true;
            }
            logger.Info("Import status was read.");
        }
        logger.Info("Executing reading of import status finished.");
        return importStatusViewData;
    }
}
}
