/*
 * Variant of the RTF conversion that writes its results into fixed value columns of a domain
 * property table rather than into a column named after the source column.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.RtfUpgrade
{
    using System.Data.SqlClient;

    internal class DomainPropertyRtfUpgrader : EntityRtfUpgrader
    {
        protected override string GetUpdateSql(string rtfColumn)
        {
            // The rtfColumn argument is not used here: the RTF text moves to ValueAsRtf, its plain
            // text to ValueAsRtfAsPlainText, ValueAsString is cleared, and the processed mark is
            // reset so the row leaves the batch query.
            return string.Format("UPDATE [{0}] SET ValueAsString = NULL, [ValueAsRtf] = @rtf, ValueAsRtfAsPlainText = @pt, [{1}] = NULL WHERE [{2}] = @id",
                EntityTable, 
                ProcessedFieldName,
                PrimaryKey);
        }

        protected override void SetUpdateCmdParameters(SqlCommand sqlCommand, RtfRecord record)
        {
            var id = new SqlParameter("@id", record.Id );
            // Null or whitespace-only texts are stored as empty strings; Size -1 makes the
            // parameters nvarchar(max).
            var rtfParam = new SqlParameter { ParameterName = "@rtf", SqlDbType = System.Data.SqlDbType.NVarChar, Size = -1, Value = string.IsNullOrWhiteSpace(record.RtfText) ? string.Empty : record.RtfText };
            var plainTextParam = new SqlParameter { ParameterName = "@pt", SqlDbType = System.Data.SqlDbType.NVarChar, Size = -1, Value = string.IsNullOrWhiteSpace(record.PlainText) ? string.Empty : record.PlainText};

            sqlCommand.Parameters.Add(id);
            sqlCommand.Parameters.Add(rtfParam);
            sqlCommand.Parameters.Add(plainTextParam);
        }
    }
}
