/*
 * Hands out unique long ids with the hi/lo scheme. One database round trip reserves a block of
 * MaxLo + 1 ids, and later calls are served from memory until that block runs out. Initialize must
 * run before Generate; it marks the block as used up, so the first Generate goes to the database.
 * GetCurrentNHibernateIdHi reads next_hi under an update lock within the session's transaction and
 * writes it back, plus one, through UpdateNHibernateIdHi. The position in the block lives in
 * static fields that every caller shares.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement
{
    using System;
    using System.Data.SqlClient;

    public static class NHibernateHiLoGenerator
    {
        private const string NHibernateIdTable = "nhibernate_ids";
        private const string NextHiColumn = "next_hi";
        /// <summary>
        /// Each hi value covers MaxLo + 1 = 101 ids.
        /// </summary>
        private const long MaxLo = 100;
        private static bool _isInitialized = false;

        private static long _currentLo;
        private static long _currentHi;

        public static void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }

            // Putting lo above MaxLo makes Generate fetch a new hi on its first call. Later calls
            // to Initialize return early and leave the current block alone.
            _currentLo = MaxLo + 1;
            _isInitialized = true;
        }

        public static long Generate(SqlSession session)
        {
            if (!_isInitialized)
            {
                throw new Exception("NHibernateIdGenerator is not initialized.");
            }

            // The block is used up, or this is the first call, so fetch hi and work out where the
            // block starts. For hi = 3 the block starts at 3 * 101 = 303 and yields 303 through
            // 403. For hi = 0, lo starts at 1, so the ids are 1 through 100 and 0 is never
            // returned.
            if (_currentLo > MaxLo)
            {
                var hi = GetCurrentNHibernateIdHi(session);

                _currentLo = hi == 0 ? 1 : 0;
                _currentHi = hi * (MaxLo + 1);
            }

            long retVal = _currentHi + _currentLo;
            _currentLo += 1;
            return retVal;
        }

        /// <summary>
        /// Looks up the current next_hi value from the database.
        /// </summary>
        /// <returns>The current value of next_hi</returns>
        private static long GetCurrentNHibernateIdHi(SqlSession session)
        {
            try
            {
                // Selecting the value from the database
                // **********************************************************
                string selectStatement = string.Format("select {1} from {0} with (updlock, holdlock)",
                    NHibernateIdTable,
                    NextHiColumn);

                long retval = -1;
                using (var sqlCommand = new SqlCommand(selectStatement, session.SqlConnection, session.SqlTransaction))
                {
                    // The cast needs the column to come back as a 64-bit integer. An empty table
                    // or a different column type throws here, and the catch below rewraps it.
                    retval = (long)sqlCommand.ExecuteScalar();
                }

                UpdateNHibernateIdHi(session, retval + 1);
                return retval;
            }
            catch (Exception)
            {
                // Any failure here, including one from the nested update, surfaces as an exception
                // whose message names only the database and the column.
                throw new Exception(string.Format("Could not get {1} value from database {0}",
                    session.SqlConnection.Database,
                    NextHiColumn));
            }
        }

        /// <summary>
        /// Updates the next_hi value in the database.
        /// </summary>
        /// <param name="session">Session.</param>
        /// <param name="newHi">New hi value.</param>
        private static void UpdateNHibernateIdHi(SqlSession session, long newHi)
        {
            try
            {
                string updateStatement = string.Format("update {0} set {1} = {2}",
                    NHibernateIdTable,
                    NextHiColumn,
                    newHi);

                using (var sqlCommand = new SqlCommand(updateStatement, session.SqlConnection, session.SqlTransaction))
                {
                    sqlCommand.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw new Exception(string.Format("Could not update {1} value from database {0}",
                    session.SqlConnection.Database,
                    NextHiColumn));
            }
        }
    }
}
