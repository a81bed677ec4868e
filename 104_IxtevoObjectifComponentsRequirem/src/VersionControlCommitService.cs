/*
 * Handles a version-control commit notification for requirements. It reads WebhookCommitInfoData,
 * resolves the listed requirement identifiers to entity keys on the caller's session, then opens a
 * second session with a snapshot transaction. There it sets each found requirement to state
 * "FilesCommittedToVersionControlSystem", creates a revision and a commit record, flushes and
 * commits. State-change failures become warnings and do not stop the revision. Any other failure
 * rolls back and returns an ErrorResultViewData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using RevisionService = Ixtevo.Objectif.Components.CoreComponent.CoreServices.RevisionService;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices
{
    public class VersionControlCommitService : IModelService
    {
        /// <summary>
        /// The first input item is taken as the commit info, and its identifier list and Context
        /// drive the entity lookup.
        /// </summary>
        public ViewData CreateVersionControlCommitRevision(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var webhookCommitInfoData = inputViewDatas.FirstOrDefault() as WebhookCommitInfoData;
            var webhookCommitReqIdentifierData = webhookCommitInfoData.WebhookCommitReqIdentifiers.Items.Select(vd => vd.Identifier).ToList();
            // The lookup uses the caller's session before the second session exists, and its out
            // errorResult is what the success path returns.
            var entityKeys = RevisionService.GetEntitiesForRevision(session, webhookCommitReqIdentifierData, webhookCommitInfoData.Context, out var errorResult);

            // A separate session with the same SessionInfo and Identity keeps this unit of work
            // apart from the caller's session. The using block disposes it on every exit path.
            using (var createRevisionSession = new RiaSession(session.SessionInfo, session.Identity))
            {
                // Snapshot isolation gives every read in this transaction a consistent view from
                // the moment the transaction starts.
                createRevisionSession.BeginTransaction(IsolationLevel.Snapshot);
                try
                {
                    // Keys are re-read in the new session, and keys with no Requirement are
                    // dropped. For example, three keys with one missing entity give two versioned
                    // requirements.
                    var entitiesToBeVersioned = entityKeys.Select(key => EntityService.QueryEntity<Requirement>(createRevisionSession, key))
                                                        .Where(entityToBeVersioned => entityToBeVersioned != null).ToList();

                    // A throwing state change leaves the loop, so later items keep their state,
                    // but the revision below is still created.
                    try 
                    {
                        foreach (var item in entitiesToBeVersioned)
                        {
                            // State changes run on createRevisionSession, so the rollback below
                            // undoes them.
                            StateHandler.ChangeState(createRevisionSession, item.Instance, "FilesCommittedToVersionControlSystem");
                        }
                    } 
                    catch (Exception ex)
                    {
                        // The warning goes to the caller's session and status bar, because the
                        // second session's messages are not what the caller returns.
                        session.AddServerMessage(MessageType.Warning, ex.Message, ex.ToString(), addStatusBarMessage: true);
                    }
                    RevisionService.ExecuteCreateRevision(createRevisionSession, entitiesToBeVersioned, webhookCommitInfoData.Message, false, false, true);

                    RevisionService.ExecuteCreateVersionControlCommit(createRevisionSession, webhookCommitInfoData);

                    // Pending changes are flushed before commit so any write error is raised
                    // inside this try and leads to rollback.
                    createRevisionSession.Flush();
                    createRevisionSession.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back discards the state changes, revision and commit record
                    // together. The lookup's errorResult is dropped on this path.
                    createRevisionSession.Rollback();
                    return new ErrorResultViewData() { ErrorMessage = ex.Message }; ;
                }

                // On success the lookup's errorResult is returned rather than a success-specific
                // view data.
                return errorResult;
            }
        }

        /// <summary>
        /// CreateVersionControlCommitRevision is the only accepted id, and any other id throws.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == nameof(CreateVersionControlCommitRevision))
            {
                result = CreateVersionControlCommitRevision(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }
    }
}
