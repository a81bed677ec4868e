/*
 * Adds a read of at most one row to SqlDataReader;
 * SqlConnectionExtensions.ExecuteSingleReaderQuery uses it.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Extensions
{
    using System;
    using System.Data;
    using System.Data.SqlClient;

    public static class SqlDataReaderExtensions
    {
        public static TRowType Single<TRowType>(this SqlDataReader sqlDataReader, Func<SqlDataReader, TRowType> conversionFunc)
        {
            TRowType returnValue = default(TRowType);
            // With no first row, the result stays default(TRowType), such as null or 0.
            if (sqlDataReader.Read())
            {
                returnValue = conversionFunc(sqlDataReader);
            }

            // If a second Read succeeds there are at least two rows, so the converted first row is
            // dropped and DataException is thrown.
            if (sqlDataReader.Read())
            {
                throw new DataException("multiple rows returned from query");
            }

            return returnValue;
        }
    }
}
