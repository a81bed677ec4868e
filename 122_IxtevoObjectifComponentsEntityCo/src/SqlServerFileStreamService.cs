/*
 * Opens SQL Server FILESTREAM data for NHibernate-mapped entities. The file path is read with
 * `PathName()` in a command enlisted in the session's current transaction, and the stream is
 * opened with the transaction context from `GET_FILESTREAM_TRANSACTION_CONTEXT()`. Every method
 * therefore needs an open NHibernate transaction and throws otherwise.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
using System;
using System.Diagnostics.CodeAnalysis;
using NHibernate;
using System.Data.SqlTypes;
using System.IO;
using log4net;

internal class SqlServerFileStreamService 
{
	#region Methods
  
	/// <summary>
	/// `filePath` is by reference so a caller can pass a known path to skip the lookup query and
	/// receive the looked-up path for reuse. The caller owns the returned stream and must dispose
	/// it. The result is null when no path exists.
	/// </summary>
	internal static Stream RequestDocumentFileStream(ISession session, Object entity, string filePointerColumnName, ref string filePath, FileAccess fileAccess)
	{
		if (session is null) 
		{
			throw new Exception("Session must not be null.");
		}
    
		if (string.IsNullOrEmpty(filePath))
		{
			var dbCommand = session.Connection.CreateCommand();

			// Table and key column come from the entity's CLR type name. For a type Report and
			// column "Doc" this gives "SELECT Doc.PathName() AS path FROM Report WHERE ReportId =
			// @id".
			dbCommand.CommandText = string.Format(@"SELECT {0}.PathName() AS path FROM {1} WHERE {1}Id = @id", filePointerColumnName, entity.GetType().Name);
			var idParameter = dbCommand.CreateParameter();
			idParameter.ParameterName = "@id";
			idParameter.Value = GetID(session, entity);
			dbCommand.Parameters.Add(idParameter);

			dbCommand.CommandType = System.Data.CommandType.Text;
                  
			var currentTransaction = session.Transaction;
      if (currentTransaction is null) 
      {
        throw new Exception("Transaction must be not null.");
      }
			// The command must be enlisted because the connection belongs to NHibernate's
			// transaction; without the transaction, no FILESTREAM transaction context could be
			// obtained later.
			currentTransaction.Enlist(dbCommand);
               
			Object returnValue = dbCommand.ExecuteScalar();
             
			// A NULL column leaves `filePath` unchanged, so the method falls through and returns
			// null. If no row is found, `ExecuteScalar` gives null, which sets `filePath` to null.
			if (DBNull.Value != returnValue)
				filePath = (string)returnValue;
		}
              
		if (!string.IsNullOrEmpty(filePath))
    {
      return new SqlFileStream(filePath, GetTransactionContext(session), fileAccess);
    }
    return null;
  }
    
	/// <summary>
	/// Runs the same `PathName()` query and reports whether the scalar result differs from
	/// `DBNull`.
	/// </summary>
	internal static bool ExistDocumentFileStream(ISession session, Object entity, string fileStreamColumnName)
	{
    if (session is null) 
    {
      throw new Exception("Session must not be null.");
    }

    var dbCommand = session.Connection.CreateCommand();

		dbCommand.CommandText = string.Format(@"SELECT {0}.PathName() AS path FROM {1} WHERE {1}Id = @id", fileStreamColumnName, entity.GetType().Name);
		var idParameter = dbCommand.CreateParameter();
		idParameter.ParameterName = "@id";
		idParameter.Value = GetID(session, entity);
		dbCommand.Parameters.Add(idParameter);

		dbCommand.CommandType = System.Data.CommandType.Text;
                  
		var currentTransaction = session.Transaction;
    if (currentTransaction is null) 
    {
      throw new Exception("Transaction must be not null.");
    }
		currentTransaction.Enlist(dbCommand);
                                        
		return DBNull.Value != dbCommand.ExecuteScalar();
	}

	private static string GetID(ISession session, object entity) 
	{
		// Reads the mapped identifier through NHibernate metadata and sends it as a string, so the
		// database must convert it to the key column's type.
		return session.SessionFactory.GetClassMetadata(entity.GetType()).GetIdentifier(entity).ToString();
	}

	/// <summary>
	/// Returns the FILESTREAM transaction token that `SqlFileStream` needs, or null if the scalar
	/// result is null.
	/// </summary>
	private static byte[] GetTransactionContext(ISession session)
	{
		var dbCommand = session.Connection.CreateCommand();

		dbCommand.CommandText = "SELECT GET_FILESTREAM_TRANSACTION_CONTEXT();";

		dbCommand.CommandType = System.Data.CommandType.Text;

		var currentTransaction = session.Transaction;
    if (currentTransaction is null) 
    {
      throw new Exception("Transaction must be not null.");
    }
		currentTransaction.Enlist(dbCommand);

		Object returnValue = dbCommand.ExecuteScalar();

		if (returnValue != null)
			return (byte[])returnValue;

		return null;
	}

  #endregion
}
}
