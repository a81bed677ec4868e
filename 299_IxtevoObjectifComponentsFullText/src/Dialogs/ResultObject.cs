/*
 * Receives the JSON reply of the feedback upload; Failure selects the failure panel and Exception
 * supplies its message.
 */
using System;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Dialogs
{
    internal class ResultObject
    {
        public bool Failure { get; set; }
        public string Exception { get; set; }
        public string Details { get; set; }
    }
}
