/*
 * Reads every ISystemId value from the ISystem table inside the session's current transaction and
 * returns them as a list, which is empty when the table has no rows; the column must hold 64-bit
 * integers for GetInt64 to succeed.
 */
namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseUpgrades.EntityUpgrades
{
    using System.Collections.Generic;
    using System.Data.SqlClient;

    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    public static class ISystemUpgrade
    {
        public static IEnumerable<long> GetSystemIds(SqlSession session)
        {
            var comm = new SqlCommand("select ISystemId from ISystem", session.SqlConnection, session.SqlTransaction);
            var res = new List<long>();
            using (var r = comm.ExecuteReader())
            {
                if (r.HasRows)
                {
                    while (r.Read())
                    {
                        res.Add(r.GetInt64(0));
                    }
                }
            }
            return res;
        }
    }
}
