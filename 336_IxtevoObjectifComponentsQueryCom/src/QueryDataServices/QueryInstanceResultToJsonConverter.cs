/*
 * Converts exported query rows into indented JSON: a list of objects keyed by column display name,
 * where a master object may carry a nested "Details" list built from its detail rows. The
 * constructor fixes the columns and rows and records whether a detail query exists.
 * SerializeQueryResultAsJson goes through ConvertQueryResult and GenerateMasterQueryItems. For
 * each usable row, GenerateMasterQueryItems builds an item with TryInitQueryResultItem and then
 * lets ProcessDetailQueryItems attach the detail list. The static ValidateQueryInstanceProperties,
 * which the data service calls before converting, rejects missing, duplicated or reserved property
 * names. It reports them as a QueryPropertyValidationResult, which renders either an English
 * message or a localization key with arguments.
 */
using Ixtevo.Objectif.Components.DocumentComposerComponent.DocumentComposer.Report;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryDataServices
{
    internal class QueryInstanceResultToJsonConverter
    {
        /// <summary>
        /// Key under which a master item's detail rows are nested; ValidateQueryInstanceProperties
        /// forbids it as a master property name.
        /// </summary>
        private const string DetailsKey = "Details";

        /// <summary>
        /// Fixed at construction from DetailQueryInstance, independent of whether any row actually
        /// carries detail data.
        /// </summary>
        private readonly bool _hasDetailData;
        private readonly QueryInstance _queryInstance;
        private readonly Dictionary<string, ReportColumnInfo> _masterColumns;
        private readonly Dictionary<string, ReportColumnInfo> _detailColumns;
        private readonly List<ReportRowData> _rows;

        /// <summary>
        /// Keeps the dictionaries and the list by reference, so changes the caller makes to them
        /// before serializing show up in the output.
        /// </summary>
        public QueryInstanceResultToJsonConverter(QueryInstance queryInstance, Dictionary<string, ReportColumnInfo> masterColumns, Dictionary<string, ReportColumnInfo> detailColumns, List<ReportRowData> rows)
        {
            this._queryInstance = queryInstance;
            this._masterColumns = masterColumns;
            this._detailColumns = detailColumns;

            this._rows = rows;

            // Dereferences queryInstance, so a null instance fails here with
            // NullReferenceException.
            this._hasDetailData = this._queryInstance.DetailQueryInstance != null;
        }

        public string SerializeQueryResultAsJson()
        {
            // Output is shaped like [{"Name": "A", "Details": [{"Qty": 1}]}] for one master row
            // with one detail row.
            return JsonConvert.SerializeObject(this.ConvertQueryResult(), Formatting.Indented);
        }

        /// <summary>
        /// Returns the same list of dictionaries that SerializeQueryResultAsJson serializes, typed
        /// as object.
        /// </summary>
        public object ConvertQueryResult()
        {
            return this.GenerateMasterQueryItems();
        }

        private List<Dictionary<string, object>> GenerateMasterQueryItems()
        {
            var queryResult = new List<Dictionary<string, object>>();

            // Rows are walked in list order, so the JSON array keeps the order of _rows.
            foreach(var rowData in this._rows)
            {
                Dictionary<string, object> queryResultItem;
                // A row whose Data is null or empty is skipped together with all of its detail
                // rows.
                if(this.TryInitQueryResultItem(rowData.Data, this._masterColumns, out queryResultItem))
                {
                    queryResult.Add(queryResultItem);
                    // Runs after Add; the item is a reference, so a Details entry added now still
                    // appears in the list.
                    this.ProcessDetailQueryItems(queryResultItem, rowData);
                }
            }

            return queryResult;
        }

        private void ProcessDetailQueryItems(Dictionary<string, object> masterQueryResultItem, ReportRowData masterRowData)
        {
            // Without a detail query the Details key is never added, even if rows hold detail
            // data.
            if(!this._hasDetailData)
            {
                return;
            }

            var masterRowDetailData = masterRowData.DetailData;
            if(masterRowDetailData == null || masterRowDetailData.Count == 0)
            {
                return;
            }
             
            // If every detail row is null or empty the list is empty, and Details is omitted
            // rather than written as an empty array.
            var detailQueryResultItems = this.GenerateDetailQueryItems(masterRowDetailData);
            if(detailQueryResultItems.Count == 0)
            {
                return;
            }

            masterQueryResultItem[DetailsKey] = detailQueryResultItems;
        }

        private List<Dictionary<string, object>> GenerateDetailQueryItems(List<Dictionary<string, object>> detailData)
        {
            var detailQueryResult = new List<Dictionary<string, object>>();

            foreach(var detailRowData in detailData)
            {
                Dictionary<string, object> detailQueryResultItem;
                // Null and empty detail rows are dropped; the remaining ones keep their order.
                if(detailRowData != null && this.TryInitQueryResultItem(detailRowData, this._detailColumns, out detailQueryResultItem))
                {
                    detailQueryResult.Add(detailQueryResultItem);
                }
            }

            return detailQueryResult;
        }

        private bool TryInitQueryResultItem(Dictionary<string, object> rowData, Dictionary<string, ReportColumnInfo> columns, out Dictionary<string, object> queryResultItem)
        {
            queryResultItem = null;
            // Only null or empty rows fail; a row that matches none of the columns still yields an
            // empty object {}.
            if(rowData == null || rowData.Count == 0)
            {
                return false;
            }

            queryResultItem = new Dictionary<string, object>();

            foreach(var dataColumn in columns)
            {
                var columnKey = dataColumn.Key;
                var columnInfo = dataColumn.Value;

                // Entries with a null key or info, and columns with a blank display name, produce
                // no property at all.
                if(columnKey != null && columnInfo != null)
                {
                    var columnHeader = columnInfo.DisplayName;
                    if(!string.IsNullOrWhiteSpace(columnHeader))
                    {
                        // The indexer lets a later column overwrite an earlier one with the same
                        // display name instead of throwing; for columns A and B both titled
                        // "Total", only B's value remains.
                        queryResultItem[columnHeader] = this.GetResultItemColumnValue(columnKey, columnInfo, rowData);
                    }
                }
            }

            return true;
        }

        private object GetResultItemColumnValue(string columnKey, ReportColumnInfo columnInfo, Dictionary<string, object> rowData)
        {
            object itemValue;
            // A column absent from the row becomes a JSON null rather than a missing property.
            if(!rowData.TryGetValue(columnKey, out itemValue))
            {
                return null;
            }

            // State cells are reduced to their StateText; all other values go to the serializer
            // unchanged.
            var stateData = itemValue as ReportStateData;
            if(stateData != null)
            {
                itemValue = stateData.StateText;
            }

            return itemValue;
        }

        #region Static members

        /// <summary>
        /// Checks run in order and only the first failure is reported: null query, no properties,
        /// duplicate master names and the reserved "Details" name. Then, if a detail query exists,
        /// come no detail properties and duplicate detail names. The reserved-name check covers
        /// master properties only, which are the only items given a Details key.
        /// </summary>
        public static QueryPropertyValidationResult ValidateQueryInstanceProperties(QueryInstance queryInstance)
        {
            if(queryInstance == null)
            {
                return QueryPropertyValidationResult.NoQuery();
            }

            if(queryInstance.QueryProperties.Count == 0)
            {
                return QueryPropertyValidationResult.NoProperties(queryInstance.Name);
            }

            HashSet<string> propertyNames;
            string duplicatePropertyName;
            if(ContainsDuplicatePropertyName(queryInstance.QueryProperties, out propertyNames, out duplicatePropertyName))
            {
                return QueryPropertyValidationResult.PropertyDuplicated(queryInstance.Name, duplicatePropertyName);
            }

            // propertyNames holds every master display name once no duplicate was found.
            // HashSet<string> compares ordinally, so "details" or "DETAILS" pass.
            if(propertyNames.Contains(DetailsKey))
            {
                return QueryPropertyValidationResult.ReservedNameUsed(queryInstance.Name, DetailsKey);
            }

            // Without a detail query the master checks alone decide the result.
            if(queryInstance.DetailQueryInstance == null)
            {
                return QueryPropertyValidationResult.Ok();
            }

            if(queryInstance.DetailQueryInstance.QueryProperties.Count == 0)
            {
                return QueryPropertyValidationResult.NoDetailProperties(queryInstance.Name);
            }

            HashSet<string> detailPropertyNames;
            if(ContainsDuplicatePropertyName(queryInstance.DetailQueryInstance.QueryProperties, out detailPropertyNames, out duplicatePropertyName))
            {
                return QueryPropertyValidationResult.DetailPropertyDuplicated(queryInstance.Name, duplicatePropertyName);
            }

            return QueryPropertyValidationResult.Ok();
        }

        /// <summary>
        /// Stops at the first repeat, so the set then holds only the names seen so far; for display
        /// names A, B, A it returns true with A after adding two names.
        /// </summary>
        private static bool ContainsDuplicatePropertyName(IList<QueryProperty> queryProperties, out HashSet<string> propertyNamesCollection, out string duplicatePropertyName)
        {
            duplicatePropertyName = null;
            propertyNamesCollection = new HashSet<string>();

            foreach(var queryProperty in queryProperties)
            {
                if(!propertyNamesCollection.Add(queryProperty.DisplayName))
                {
                    duplicatePropertyName = queryProperty.DisplayName;
                    return true;
                }
            }

            return false;
        }

        #endregion
    }

    /// <summary>
    /// Immutable outcome of ValidateQueryInstanceProperties, created only through the static
    /// factories; DuplicatePropertyName also carries the reserved name for ReservedNameUsed.
    /// </summary>
    public class QueryPropertyValidationResult
    {
        private QueryPropertyValidationResult(QueryPropertyValidationStatusCode statusCode, string queryInstanceName, string duplicatePropertyName)
        {
            this.StatusCode = statusCode;
            this.QueryInstanceName = queryInstanceName;
            this.DuplicatePropertyName = duplicatePropertyName;
        }

        public QueryPropertyValidationStatusCode StatusCode { get; }
        public string QueryInstanceName { get; }
        public string DuplicatePropertyName { get; }

        #region Static members

        /// <summary>
        /// Ok and NoQuery carry no names, so QueryInstanceName and DuplicatePropertyName are null
        /// for them.
        /// </summary>
        public static QueryPropertyValidationResult Ok()
        {
            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.Ok, null, null);
        }

        public static QueryPropertyValidationResult NoQuery()
        {
            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.QueryInstanceNotFound, null, null);
        }

        public static QueryPropertyValidationResult NoProperties(string queryInstanceName)
        {
            // The factories that take names throw ArgumentNullException for an empty string as
            // well as for null.
            if(string.IsNullOrEmpty(queryInstanceName))
            {
                throw new ArgumentNullException(nameof(queryInstanceName));
            }

            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.QueryInstanceHasNoProperties, queryInstanceName, null);
        }

        public static QueryPropertyValidationResult NoDetailProperties(string queryInstanceName)
        {
            if(string.IsNullOrEmpty(queryInstanceName))
            {
                throw new ArgumentNullException(nameof(queryInstanceName));
            }

            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.DetailInstanceHasNoProperties, queryInstanceName, null);
        }

        public static QueryPropertyValidationResult PropertyDuplicated(string queryInstanceName, string propertyName)
        {
            if(string.IsNullOrEmpty(queryInstanceName))
            {
                throw new ArgumentNullException(nameof(queryInstanceName));
            }

            if(string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.QueryInstancePropertyDuplicated, queryInstanceName, propertyName);
        }

        public static QueryPropertyValidationResult DetailPropertyDuplicated(string queryInstanceName, string propertyName)
        {
            if(string.IsNullOrEmpty(queryInstanceName))
            {
                throw new ArgumentNullException(nameof(queryInstanceName));
            }

            if(string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.DetailInstancePropertyDuplicated, queryInstanceName, propertyName);
        }

        public static QueryPropertyValidationResult ReservedNameUsed(string queryInstanceName, string propertyName)
        {
            if(string.IsNullOrEmpty(queryInstanceName))
            {
                throw new ArgumentNullException(nameof(queryInstanceName));
            }

            if(string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException(nameof(propertyName));
            }

            return new QueryPropertyValidationResult(QueryPropertyValidationStatusCode.QueryInstancePropertyUsesReservedName, queryInstanceName, propertyName);
        }

        #endregion

        #region Instance members

        /// <summary>
        /// English text used by QueryDataAsJson for logging and for the thrown exception; Ok yields
        /// an empty string and any unlisted status throws InvalidOperationException.
        /// </summary>
        public string GetErrorMessage()
        {
            switch(this.StatusCode)
            {
                case QueryPropertyValidationStatusCode.Ok:
                    return string.Empty;
                case QueryPropertyValidationStatusCode.QueryInstanceNotFound:
                    return "Query instance should not be null.";
                case QueryPropertyValidationStatusCode.QueryInstanceHasNoProperties:
                    return "Query instance '" + this.QueryInstanceName + "' should contain at least one property.";
                case QueryPropertyValidationStatusCode.QueryInstancePropertyDuplicated:
                    return "Query instance '" + this.QueryInstanceName + "' contains a property with a duplicate name: '" + this.DuplicatePropertyName + "'.";
                case QueryPropertyValidationStatusCode.QueryInstancePropertyUsesReservedName:
                    return "Query instance '" + this.QueryInstanceName + "' contains a property with a reserved name: '" + this.DuplicatePropertyName + "'.";
                case QueryPropertyValidationStatusCode.DetailInstanceHasNoProperties:
                    return "Detail query of query instance '" + this.QueryInstanceName + "' should contain at least one property.";
                case QueryPropertyValidationStatusCode.DetailInstancePropertyDuplicated:
                    return "Detail query of query instance '" + this.QueryInstanceName + "' contains a property with a duplicate name: '" + this.DuplicatePropertyName + "'.";
                default:
                    throw new InvalidOperationException("Unknown status code.");
            }
        }

        /// <summary>
        /// Returns a resource key instead of text. With arguments it is encoded as
        /// "_MESSAGE_|key|arg1|arg2", so a duplicate "Id" in query "Orders" gives
        /// "_MESSAGE_|QueryInstanceJsonExport_Error_QueryInstancePropertyDuplicated|Orders|Id".
        /// QueryInstanceNotFound is the bare key, with no prefix or arguments.
        /// </summary>
        public string GetLocalizedErrorMessage()
        {
            switch(StatusCode)
            {
                case QueryPropertyValidationStatusCode.Ok:
                    return string.Empty;
                case QueryPropertyValidationStatusCode.QueryInstanceNotFound:
                    return "QueryInstanceJsonExport_Error_QueryInstanceNotFound";
                case QueryPropertyValidationStatusCode.QueryInstanceHasNoProperties:
                    return "_MESSAGE_|QueryInstanceJsonExport_Error_QueryInstanceHasNoProperties|" + this.QueryInstanceName;
                case QueryPropertyValidationStatusCode.QueryInstancePropertyDuplicated:
                    return "_MESSAGE_|QueryInstanceJsonExport_Error_QueryInstancePropertyDuplicated|" + this.QueryInstanceName + "|" + this.DuplicatePropertyName;
                case QueryPropertyValidationStatusCode.QueryInstancePropertyUsesReservedName:
                    return "_MESSAGE_|QueryInstanceJsonExport_Error_QueryInstancePropertyUsesReservedName|" + this.QueryInstanceName + "|" + this.DuplicatePropertyName;
                case QueryPropertyValidationStatusCode.DetailInstanceHasNoProperties:
                    return "_MESSAGE_|QueryInstanceJsonExport_Error_DetailInstanceHasNoProperties|" + this.QueryInstanceName;
                case QueryPropertyValidationStatusCode.DetailInstancePropertyDuplicated:
                    return "_MESSAGE_|QueryInstanceJsonExport_Error_DetailInstancePropertyDuplicated|" + this.QueryInstanceName + "|" + this.DuplicatePropertyName;
                default:
                    throw new InvalidOperationException("Unknown status code.");
            }
        }

        #endregion
    }
}
