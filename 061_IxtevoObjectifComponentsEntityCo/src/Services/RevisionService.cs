using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityExtensions.Services
{
    /// <summary>
    /// Service to create revisions for model elements.
    /// </summary>
    public class RevisionService
    {
        /// <summary>
        /// Holds one pending element; calling CreateRevision again before commit replaces it and
        /// subscribes the handler a second time.
        /// </summary>
        private IElement _contextElement;

        /// <summary>
        /// Create a revision for the model element before the transaction is committed.
        /// </summary>
        /// <param name="session">The current RiaSession.</param>
        /// <param name="contextElement">Context element as a <see cref="IElement"/>.</param>
        public void CreateRevision(RiaSession session, IElement contextElement)
        {
            _contextElement = contextElement;
            session.BeforeTransactionCommitEvent += RiaSession_BeforeTransactionCommitEvent;
        }

        private void RiaSession_BeforeTransactionCommitEvent(RiaSession sender, System.EventArgs e)
        {
            // An element deleted or never saved by commit time gets no revision, and the handler
            // stays subscribed.
            if (_contextElement == null || !_contextElement.IsEntityPersistent)
            {
                return;
            }

            // Element groups need their own command name in the core revision service.
            string createRevisionCommand = _contextElement is ElementGroup ? "CreateElementGroupRevision" : "CreateRevision";

            try
            {
                // Flushes first so the revision command sees pending changes in the database.
                sender.Flush();
                ModelServiceFactory.ExecuteCommand(sender, "Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService", createRevisionCommand, _contextElement, new System.Collections.Generic.List<ViewData>(), new Filter[0]);
            }
            finally
            {
                _contextElement = null;
                sender.BeforeTransactionCommitEvent -= RiaSession_BeforeTransactionCommitEvent;
            }
        }
    }
}
