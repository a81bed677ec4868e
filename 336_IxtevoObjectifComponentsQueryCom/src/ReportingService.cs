/*
 * Exports a query instance's results as a PowerPoint file. It runs the QueryGridService "Query"
 * command through ModelServiceFactory and picks the name, picture and description columns from the
 * result. Each row becomes a WorkStreamInfo, sorted by name, and the list goes to SlidesService
 * along with a template stored next to the application. A FileInfoViewData describing the
 * generated temporary file is returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoRtf;
using Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoSlides;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices
{
	public class ReportingService : IModelService
	{
        public ViewData ExportQueryInstanceToPowerpoint(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The template is checked before the context entity or the query, so a missing
            // template fails first.
            string templateFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QueryExportMaster.potx");
            if (!File.Exists(templateFileName))
            {
                throw new Exception(string.Format("PowerPoint Template File {0} not found", templateFileName));
            }
            var queryInstance = contextEntity as QueryInstance;
            if (queryInstance == null)
            {
                throw new Exception("contextEntity must be of type QueryInstance");
            }

            // A GUID in "N" format gives a unique name of 32 hex digits without hyphens in the
            // temp folder; this method does not delete the file.
            string targetFileName = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + ".pptx";
            
            //execute query
            var queryResult = ModelServiceFactory.ExecuteCommand(session, "Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService", "Query", contextEntity, Enumerable.Empty<ViewData>(), Enumerable.Empty<Filter>()) as QueryGridViewData;
            // "as" yields null when the command returns a different view data type.
            if(queryResult == null)
                throw new Exception("Error in ExportQuery: can't query data for export");
            
            // Columns are found by exact display name and kind, and the first match wins.
            var colName = queryResult.Columns.Items.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.Text && (c.DisplayName== "Name"));
            if (colName == null)
                throw new Exception("Column with caption 'Name' not found");

            var colImage = queryResult.Columns.Items.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.Picture);
            if (colImage == null)
                throw new Exception("Column with type Icon not found");

            // Either the English or the German caption is accepted for the description.
            var colDescription = queryResult.Columns.Items.FirstOrDefault(c => c.PropertyTypeKind == PropertyTypeKind.Text && (c.DisplayName == "Description" || c.DisplayName == "Beschreibung"));
            if (colDescription == null)
                throw new Exception("Column with caption 'Description' or 'Beschreibung' not found");

            List<WorkStreamInfo> workStreamInfos = new List<WorkStreamInfo>();
            // Rows are ordered by the raw cell value of the name column.
            foreach (var row in queryResult.Rows.Items.OrderBy(r => r.Values[colName.Key]))
            {
                // Direct casts throw if a cell holds another type; null cells become null fields.
                var wsInfo = new WorkStreamInfo()
                {
                    Name = (string)row.Values[colName.Key],
                    Description = (string)row.Values[colDescription.Key],
                    CurrentStateIcon = (byte[])row.Values[colImage.Key]
                };
                // Only non-blank descriptions from RTF-formatted columns are converted to plain
                // text.
                if (!string.IsNullOrWhiteSpace(wsInfo.Description) && colDescription.LargeTextFormat == LargeTextFormat.RTF)
                {
                    wsInfo.Description = RtfConverter.ConvertToText(wsInfo.Description);
                }
                workStreamInfos.Add(wsInfo);
            }

            SlidesService.ExportWorkstreams(templateFileName, targetFileName, queryResult.Name, workStreamInfos);
            // FileInfo is created after the export so that Length reports the written size.
            var targetFile = new FileInfo(targetFileName);
            var fileViewData = new FileInfoViewData()
            {
                FilePath = targetFile.FullName,
                Name = targetFile.Name,
                FileSizeInBytes = targetFile.Length
            };
            return fileViewData;
        }

        #region ModelService

        /// <summary>
        /// ExportQueryInstanceToPowerpoint is the only operation; any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == nameof(ExportQueryInstanceToPowerpoint))
            {
                result = this.ExportQueryInstanceToPowerpoint(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            // return the results
            return result;
        }

        #endregion
    }
}
