using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using System;
using System.Collections.Generic;
using NHibernate;
using System.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    ///<summary>
    ///Represents the point-in-time "historic" state of <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IState">States</see> within the model within the respective context.
    ///</summary>
    [RevisionedEntityType(typeof(IState))]
    public class IStateRevision : IStateElementRevision
    {
        /// <summary>
        /// Revision point at which this state snapshot was written.
        /// </summary>
        private long _iStateRevisionPointId;
        /// <summary>
        /// Id of the live state. Action and element lookups key on it rather than on the revision
        /// row.
        /// </summary>
        private long _iStateId;

        /// <summary>
        /// Raw icon bytes exactly as stored at this revision. They may be null.
        /// </summary>
        private byte[] _icon;
        
        /// <summary>
        /// RTF text, as declared by the format attribute on Note.
        /// </summary>
        private string _note;
        /// <summary>
        /// Stored position value, returned without conversion.
        /// </summary>
        private long _position;
        
        
        /// <summary>
        /// The revision point id of ths revision
        /// </summary>
        public virtual long IStateRevisionPointId { get { return _iStateRevisionPointId; } }

        /// <summary>
        /// The Id of this element on the version it revisioned.
        /// </summary>
        public virtual long IStateId { get { return _iStateId; } }
        
        
        /// <summary>
        /// The state's actions, the state executes in various situations.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IStateMachineActionRevision> Actions 
        { 
            // Actions are queried anew on each access at the current context point.
            get 
            {
                // Matches actions whose ParentAsState is this state's id, taking each action as it
                // stood at or before the context point.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ParentAsState", "IStateMachineActionRevisionPointId", _iStateId, ContextRevisionPointId);
            } 
        }
        
        /// <summary>
        /// For inverse mapping.
        /// </summary>
        protected internal virtual System.Collections.ObjectModel.ReadOnlyCollection<IElementRevision> Elements
        {
            // Builds a query that returns each element whose current-state link points at this
            // state as of the context point.
            get
            {
                // The outer query takes one revision row for each element that passes both
                // sub-conditions.
                var queryString = "from IElementRevision as rev " + Environment.NewLine;
                queryString += "where rev.IElementRevisionPointId in" + Environment.NewLine;
                queryString += "    (" + Environment.NewLine;
                // For each element, picks its newest revision at or before the context point among
                // the revisions that link to this state.
                queryString += "       select MAX(sub.IElementRevisionPointId)" + Environment.NewLine;
                queryString += "       from IElementRevision as sub" + Environment.NewLine;
                queryString += "       where sub.CurrentState = :keyAttribute and" + Environment.NewLine;
                queryString += "             sub.IElementRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                // Correlating on IElementId makes the MAX apply per element. Without it, one
                // maximum would be taken across all elements.
                queryString += "             sub.IElementId = rev.IElementId" + Environment.NewLine;
                queryString += "       group by sub.IElementId" + Environment.NewLine;
                queryString += "    ) and" + Environment.NewLine;
                queryString += "    (" + Environment.NewLine;
                // Requires that no later revision of the same element exists up to the context
                // point. If the element moved to another state, its newest revision no longer
                // links here, so it is excluded. For example, an element revised at 150 to link
                // here and at 180 elsewhere is excluded when viewed at 200, but included when
                // viewed at 170.
                queryString += "       select count(*)" + Environment.NewLine;
                queryString += "       from IElementRevision as futureRev" + Environment.NewLine;
                queryString += "       where futureRev.IElementRevisionPointId > rev.IElementRevisionPointId and" + Environment.NewLine;
                queryString += "             futureRev.IElementRevisionPointId <= :revisionAttribute and" + Environment.NewLine;
                queryString += "             futureRev.IElementId = rev.IElementId" + Environment.NewLine;
                queryString += "    ) = 0";
                // The parameters are typed as long to match the id and revision point columns.
                var query = _session.CreateQuery(queryString).SetParameter<long>("keyAttribute", _iStateId)
                    .SetParameter<long>("revisionAttribute", ContextRevisionPointId);
                // Runs immediately; the result is materialised into a list.
                var elementsForRevision = query.List<IElementRevision>();
                // We need to filter deleted ones from the mapping relationships as NHibernate will return all latest instances of the mapping relationship (to account for reparent).
                // Even for deleted ones. See RM #25701.
                var elementsForRevisionList = new List<IElementRevision>();
                // A deletion can itself be the latest revision, so deleted entries are filtered
                // out after the query.
                foreach (var revision in elementsForRevision.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // The returned elements take this state's context point for further
                    // navigation.
                    revision.ContextRevisionPointId = ContextRevisionPointId;
                    elementsForRevisionList.Add(revision);
                }
                // Read-only view. No matches gives an empty collection.
                return new System.Collections.ObjectModel.ReadOnlyCollection<IElementRevision>(elementsForRevisionList);
            }
        }
        
        /// <summary>
        ///Gets icon of the state.
        /// </summary>
        [ByteArrayFormat("Icon")]
        public virtual byte[] Icon 
        { 
            // Returns the stored array itself, so changes made by a caller would affect this
            // snapshot.
            get 
            {
                return _icon;
            }
        }
        
        /// <summary>
        /// Provides access to the referenced <see cref="IStateMachineActionRevision">state machine actions</see>s revision of the state revision.
        /// </summary>
        /// <param name="contextRevisionPointId">The context revision point id to search for. This is the point in time of the references <see cref="IStateMachineActionRevision">state machine action</see> revision.</param>
        /// <returns>The referenced <see cref="IStateMachineActionRevision">state machine actions</see> revision.</returns>
        /// <remarks>If you need to find the appropriate <see cref="IStateMachineActionRevision">state machine actions</see> revision of a specific tag this method should be used.
        /// Example:
        /// <code>
        /// var stateRevision = IStateRevisionRepository.GetIStateByURIAndRevisionStamp(123, 200);
        /// var actionsRevisionWithTag5 = stateRevision.GetActions(5);
        /// var actionsRevisionWithTag200 = stateRevision.GetActions(200);
        /// </code>
        /// </remarks>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IStateMachineActionRevision> GetActions(long contextRevisionPointId)
        {
            // Uses the caller's point instead of this object's context point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ParentAsState", "IStateMachineActionRevisionPointId", _iStateId, contextRevisionPointId);
        }
        
        /// <summary>
        ///Gets note describing the state.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note 
        { 
            // Returned as stored, in RTF form. It may be null.
            get 
            {
                return _note;
            }
        }
        
        /// <summary>
        ///Gets position of the state.
        /// </summary>
        public virtual long Position 
        { 
            // Value as stored at this revision.
            get 
            {
                return _position;
            }
        }
        
        /// <summary>
        /// Uses the current context point and passes the cache through so repeated action lookups
        /// can reuse loaded revisions.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IStateMachineActionRevision> GetActions(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache) 
        { 
            // Same lookup as the Actions property, with the cache passed through.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<IStateMachineActionRevision>(_session, "IStateMachineActionRevision", "IStateMachineActionRevision", "IStateMachineActionId", "ParentAsState", "IStateMachineActionRevisionPointId", _iStateId, ContextRevisionPointId, entityRevisionCache);
        }
    }
}
