/*
 * Holds the data for one database clean-up run: the database name, the executing user, and a list
 * of per-project entries that starts empty rather than null.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.DataObjects
{
    internal class DatabaseCleanUpLog
    {
        public DatabaseCleanUpLog() : base()
        {
            Entries = new List<DatabaseCleanUpLogEntry>();
        }

        public string DatabaseName { get; set; }

        public string ExecutingUser { get; set; }

        public List<DatabaseCleanUpLogEntry> Entries { get; set; }
    }
}
