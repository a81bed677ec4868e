/*
 * Holds one project's clean-up result: its name, identifier, info text and extra messages. The
 * message list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.DataObjects
{
    internal class DatabaseCleanUpLogEntry
    {
        public DatabaseCleanUpLogEntry() : base()
        {
            AdditionalMessages = new List<string>();
        }

        public string ProjectName { get; set; }

        public string ProjectIdentifier { get; set; }

        public string Info { get; set; }

        public IList<string> AdditionalMessages { get; set; }
    }
}
