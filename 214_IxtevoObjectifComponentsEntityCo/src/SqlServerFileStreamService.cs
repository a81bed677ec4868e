/*
 * Gives SQL Server FILESTREAM access to NHibernate-mapped entities by running raw SQL against a
 * table named after the entity's runtime type, with the row matched on a column named after the
 * type plus "Id" and bound from the NHibernate identifier. Each method that queries first checks
 * for a session, then enlists its command in the session's current transaction and throws if there
 * is none. Creating a file writes an empty value so the server allocates one and returns its
 * PathName. Requesting a stream reuses a known path or reads it, then opens a SqlFileStream with
 * the transaction context fetched in the same transaction. Deleting nulls the column and clears
 * the caller's path.
 */
using System;
using System.IO;
using NHibernate;
using NHibernate.Criterion;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    internal class SqlServerFileStreamService
    {
        /// <summary>
        /// 0x20000 bytes is 131072 (128 KiB), the buffer size handed to each SqlFileStream.
        /// </summary>
        private const int FS_BUFFERSIZE = 0x20000;

        #region Client FileStream-Service
        /// <summary>
        /// filePath is in/out: a non-empty value skips the lookup query. If the column is NULL, the
        /// path stays empty and null is returned instead of a stream.
        /// </summary>
        internal static Stream RequestDocumentFileStream(ISession session, object entity, string filePointerColumnName, ref string filePath, FileAccess fileAccess)
        {
            if( session == null )
                throw new Exception("Session must not be null.");

            if( string.IsNullOrEmpty(filePath) )
            {
                DbCommand command = session.Connection.CreateCommand();
                // Table, column and key names are interpolated into the SQL; only the id value is
                // a parameter.
                command.CommandText = $"SELECT {filePointerColumnName}.PathName() AS path FROM {entity.GetType().Name} WHERE {entity.GetType().Name}Id = @id";
                AddIdParameter(command, session, entity);
                command.CommandType = CommandType.Text;
                ITransaction transaction = session.Transaction;
                if ( transaction == null )
                    throw new Exception("Transaction must be not null.");
                // Enlisting puts the command in NHibernate's transaction, so it sees rows the
                // session has flushed but not yet committed.
                transaction.Enlist(command);

                object objFilePath = command.ExecuteScalar();
                if (DBNull.Value != objFilePath)
                    filePath = (string)objFilePath;
            }
            if (!string.IsNullOrEmpty(filePath))
                return new SqlFileStream(filePath, GetTransactionContext(session), fileAccess, FileOptions.None, FS_BUFFERSIZE);

            return null;
        }

        /// <summary>
        /// Uses the overload that saves and flushes the entity first, so its row exists before the
        /// UPDATE runs.
        /// </summary>
        internal static void CreateDocumentFileStream(ISession session, object entity, string filePointerColumnName, ref string filePath)
        {
            CreateDocumentFileStream(session, entity, filePointerColumnName, true, ref filePath);
        }

        internal static void DeleteDocumentFileStream(ISession session, object entity, string fileStreamColumnName, ref string filePath)
        {
            if (session == null)
                throw new Exception("Session must not be null.");

            DbCommand command = session.Connection.CreateCommand();
            command.CommandText = $"Update [{entity.GetType().Name}] Set [{fileStreamColumnName}] = NULL WHERE {entity.GetType().Name}Id = @id;";
            AddIdParameter(command, session, entity);
            command.CommandType = CommandType.Text;
            ITransaction transaction = session.Transaction;
            if (transaction == null)
                throw new Exception("Transaction must be not null.");
            transaction.Enlist(command);
            try
            {
                command.ExecuteNonQuery();
                // The path is cleared only after the UPDATE succeeds. A failure is rethrown with
                // the column name and leaves filePath unchanged.
                filePath = null;
            }
            catch (Exception ex)
            {
                throw new Exception($"Can't delete FileStream {fileStreamColumnName}", ex);
            }

        }

        internal static bool ExistDocumentFileStream(ISession session, object entity, string fileStreamColumnName)
        {
            if( session == null )
                throw new Exception("Session must not be null.");

            DbCommand command = session.Connection.CreateCommand();
            command.CommandText = $"SELECT {fileStreamColumnName}.PathName() AS path FROM {entity.GetType().Name} WHERE {entity.GetType().Name}Id = @id";
            AddIdParameter(command, session, entity);
            command.CommandType = CommandType.Text;
            ITransaction transaction = session.Transaction;
            if (transaction == null)
                throw new Exception("Transaction must be not null.");
            transaction.Enlist(command);

            return (DBNull.Value != command.ExecuteScalar());
        }

        private static string GetID(ISession session, object entity)
        {
            // The identifier is sent as its string form, e.g. an id of 42 is bound as "42".
            return session.SessionFactory.GetClassMetadata(entity.GetType()).GetIdentifier(entity).ToString();
        }

        private static void AddIdParameter(DbCommand command, ISession session, object entity)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@id";
            parameter.Value = GetID(session, entity);
            command.Parameters.Add(parameter);
        }

        private static byte[] GetTransactionContext(ISession session)
        {
            DbCommand command = session.Connection.CreateCommand();
            command.CommandText = "SELECT GET_FILESTREAM_TRANSACTION_CONTEXT();";
            command.CommandType = CommandType.Text;
            ITransaction transaction = session.Transaction;
            if (transaction == null)
                throw new Exception("Transaction must be not null.");
            transaction.Enlist(command);

            // The query returns the context of the current transaction as varbinary, which is cast
            // to a byte array.
            object data = command.ExecuteScalar();
            if (data != null)
                return (byte[])data;
            return null;
        }

        internal static void CreateDocumentFileStream(ISession session, object entity, string filePointerColumnName, bool ensureEntityIsFlushed, ref string filePath)
        {
            if (session == null)
                throw new Exception("Session must not be null.");

            // Pass false when the row is already in the database, to skip SaveOrUpdate and Flush.
            if( ensureEntityIsFlushed )
            {
                session.SaveOrUpdate(entity);
                session.Flush();
            }

            DbCommand command = session.Connection.CreateCommand();
            // Writing an empty varbinary instead of NULL makes the server allocate an empty file
            // for the cell. OUTPUT returns its new PathName from the same statement.
            command.CommandText = $"Update {entity.GetType().Name} Set {filePointerColumnName} = Cast('' As varbinary(Max)) OUTPUT inserted.{filePointerColumnName}.PathName() AS path WHERE {entity.GetType().Name}Id = @id;";
            AddIdParameter(command, session, entity);
            command.CommandType = CommandType.Text;
            ITransaction transaction = session.Transaction;
            if (transaction == null)
                throw new Exception("Transaction must be not null.");
            transaction.Enlist(command);

            object objFilePath = command.ExecuteScalar();
            // If no row matches, ExecuteScalar gives null rather than DBNull, so the cast sets
            // filePath to null.
            if (DBNull.Value != objFilePath)
                filePath = (string)objFilePath;
        }
        #endregion
    }
}
