/*
 * Reads one stored revision of an activity model element: scalar attributes, plus related
 * revisions resolved through RevisionQueryService against a revision point. Each relationship is
 * exposed as a property using ContextRevisionPointId and as a method taking an explicit point; the
 * object class, group references and called activity also have overloads taking an
 * IEntityRevisionCache. Owner-side lookups key on _modelActivityElementId, while the called and
 * owning activities key on the stored references _calledModelActivity and _owner. The two flow
 * readers differ from the rest: they drop revisions whose kind is Delete and write the revision
 * point used onto each returned flow.
 */
#region Using Directives

using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Implements the revision type ModelActivityElementRevision.
    /// </summary>
    [RevisionedEntityType(typeof(ModelActivityElement))]
    public class ModelActivityElementRevision : IElementRevision
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance. 
        /// <remarks>Required by NHibernate.</remarks>
        /// </summary>
        public ModelActivityElementRevision()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the value of attribute 'modelActivityElementRevisionPointId'.
        /// </summary>
        public virtual long ModelActivityElementRevisionPointId
        {
            // Read-only; the backing field is not assigned anywhere in this class.
            get { return _modelActivityElementRevisionPointId; }
        }
        /// <summary>
        /// Returns the value of attribute 'modelActivityElementId'.
        /// </summary>
        public virtual long ModelActivityElementId
        {
            // Key for the object class, group reference and flow lookups; a value of 0 makes them
            // search for relationships of id 0.
            get { return _modelActivityElementId; }
        }
        /// <summary>
        /// Returns the value of attribute 'kind'.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityElementKind Kind
        {
            // Read-only enum; a fresh instance holds the enum's default value until loaded.
            get { return _kind; }
        }
        /// <summary>
        /// Returns the value of attribute 'note'.
        /// </summary>
        [LargeTextFormat("RTF")]
        public virtual string Note
        {
            // The LargeTextFormat attribute marks the stored text as RTF, so callers that show it
            // as plain text get the raw markup.
            get { return _note; }
        }
        /// <summary>
        /// Returns the value of attribute 'objectIsMultiple'.
        /// </summary>
        public virtual System.Nullable<bool> ObjectIsMultiple
        {
            // Nullable, so a missing value is distinct from false; callers must handle null before
            // using the flag as a bool.
            get { return _objectIsMultiple; }
        }
        /// <summary>
        /// Returns the value of attribute 'objectState'.
        /// </summary>
        public virtual string ObjectState
        {
            // Returned exactly as stored, with no trimming or defaulting here.
            get { return _objectState; }
        }
        /// <summary>
        /// Returns the value of attribute 'forkJoinKind'.
        /// </summary>
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityForkJoinKind ForkJoinKind
        {
            // Read-only enum held as stored.
            get { return _forkJoinKind; }
        }
        /// <summary>
        /// Returns the value of role 'objectClass'.
        /// </summary>
        public virtual IClassRevision ObjectClass
        {
            // Queries on every access; the result follows the current ContextRevisionPointId.
            get
            {
                // Owner-side lookup: finds the class revision that holds this element under the
                // "ModelActivityObjectElement" role.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "ModelActivityObjectElement", "IClassRevisionPointId", _modelActivityElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns the value of role 'modelActivityGroupReferences'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityGroupElementReferenceRevision> ModelActivityGroupReferences
        {
            // Each read builds a fresh collection, so keep the result instead of re-reading it in
            // a loop.
            get
            {
                // Reuses the reference revision type with the "ModelActivityElement" role, which
                // is the mirror of the group side's "ModelActivityGroup" role.
                return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityGroupElementReferenceRevision>(_session, "IElementRevision", "ModelActivityGroupElementReferenceRevision", "ModelActivityGroupElementReferenceId", "ModelActivityElement", "ModelActivityGroupElementReferenceRevisionPointId", _modelActivityElementId, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns the value of role 'calledModelActivity'.
        /// </summary>
        public virtual ModelActivityRevision CalledModelActivity
        {
            // Resolves the element's stored called-activity reference, not a relationship owned by
            // this element.
            get
            {
                // Inverse lookup keyed on _calledModelActivity, with ContextRevisionPointId
                // selecting the revision.
                return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityRevision>(_session, "IElementRevision", "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _calledModelActivity, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns the value of role 'modelActivity'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#", Justification = "The name masks a member on another class in the class hierarchy.")]
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ModelActivityRevision ModelActivity
        {
            // The Subsets attribute ties this property to the Owner role of IElementRevision,
            // narrowing the owner to an activity.
            get
            {
                // Uses the mapping variant keyed on _owner, with no base revision type argument,
                // unlike the other single-revision lookups here.
                return RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _owner, ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Returns the value of role 'outgoingModelActivityFlow'.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
        public virtual ReadOnlyCollection<ModelActivityFlowRevision> OutgoingModelActivityFlow
        {
            // Flow revisions whose kind is Delete are excluded, and the survivors carry this
            // element's context point. For example, three matches with one Delete return two
            // flows, each stamped with ContextRevisionPointId.
            get
            {
                // Outgoing flows are those that name this element as their "ClientElement".
                IList<ModelActivityFlowRevision> result = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityFlowRevision>(_session, "ModelActivityFlowRevision", "ModelActivityFlowId", "ModelActivityFlowRevisionPointId", "ClientElement", _modelActivityElementId, ContextRevisionPointId);
                // A new list is built on every read, so callers never share a list across reads.
                IList<ModelActivityFlowRevision> filteredResult = new List<ModelActivityFlowRevision>();
                // Where is lazy and runs during the loop; it relies on each flow's RevisionKind as
                // loaded.
                foreach (ModelActivityFlowRevision modelActivityFlowRevision in result.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Modifies the returned flow objects themselves, not copies made here, so
                    // later navigation from a flow uses the same point as this element.
                    modelActivityFlowRevision.ContextRevisionPointId = ContextRevisionPointId;
                    filteredResult.Add(modelActivityFlowRevision);
                }
                // Wrapping the list stops callers from adding or removing flows; if there are no
                // matches, or all are deletions, the collection is empty.
                return new ReadOnlyCollection<ModelActivityFlowRevision>(filteredResult);
            }
        }

        /// <summary>
        /// Returns the value of role 'incomingModelActivityFlow'.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<ModelActivityFlowRevision> IncomingModelActivityFlow
        {
            // Same steps as the outgoing reader, but it matches the opposite end of the flow.
            get
            {
                // Incoming flows are those that name this element as their "ServerElement".
                IList<ModelActivityFlowRevision> result = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityFlowRevision>(_session, "ModelActivityFlowRevision", "ModelActivityFlowId", "ModelActivityFlowRevisionPointId", "ServerElement", _modelActivityElementId, ContextRevisionPointId);
                // A new list is built on each access.
                IList<ModelActivityFlowRevision> filteredResult = new List<ModelActivityFlowRevision>();
                // Skips deletion revisions so that removed flows do not show up as incoming.
                foreach (ModelActivityFlowRevision modelActivityFlowRevision in result.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
                {
                    // Stamps the current context point onto each kept flow.
                    modelActivityFlowRevision.ContextRevisionPointId = ContextRevisionPointId;
                    // Only flows that pass the filter are collected.
                    filteredResult.Add(modelActivityFlowRevision);
                }
                // The result is read-only and can be empty.
                return new ReadOnlyCollection<ModelActivityFlowRevision>(filteredResult);
            }
        }

        /// <summary>
        /// Returns the value of role 'objectClass'.
        /// </summary>
        public virtual IClassRevision GetObjectClass(long contextRevisionPointId)
        {
            // The explicit point replaces ContextRevisionPointId for this query only.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "ModelActivityObjectElement", "IClassRevisionPointId", _modelActivityElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the value of role 'modelActivityGroupReferences'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityGroupElementReferenceRevision> GetModelActivityGroupReferences(long contextRevisionPointId)
        {
            // Same owner-role query as the property, at the caller's point.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityGroupElementReferenceRevision>(_session, "IElementRevision", "ModelActivityGroupElementReferenceRevision", "ModelActivityGroupElementReferenceId", "ModelActivityElement", "ModelActivityGroupElementReferenceRevisionPointId", _modelActivityElementId, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the value of role 'calledModelActivity'.
        /// </summary>
        public virtual ModelActivityRevision GetCalledModelActivity(long contextRevisionPointId)
        {
            // Still keyed on the stored _calledModelActivity reference; only the point changes.
            return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityRevision>(_session, "IElementRevision", "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _calledModelActivity, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the value of role 'modelActivity'.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1719:ParameterNamesShouldNotMatchMemberNames", MessageId = "0#", Justification = "The name masks a member on another class in the class hierarchy.")]
        public virtual ModelActivityRevision GetModelActivity(long contextRevisionPointId)
        {
            // Same mapping lookup on _owner as the property, at the caller's point.
            return RevisionQueryService.GetInverseMappingRelationshipRevision<ModelActivityRevision>(_session, "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Returns the value of role 'outgoingModelActivityFlow'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityFlowRevision> GetOutgoingModelActivityFlow(long contextRevisionPointId)
        {
            // Same role query as OutgoingModelActivityFlow, with the caller's point passed in.
            IList<ModelActivityFlowRevision> result = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityFlowRevision>(_session, "ModelActivityFlowRevision", "ModelActivityFlowId", "ModelActivityFlowRevisionPointId", "ClientElement", _modelActivityElementId, contextRevisionPointId);
            // A fresh list is built for this call.
            IList<ModelActivityFlowRevision> filteredResult = new List<ModelActivityFlowRevision>();
            // Deletion revisions are excluded here as well.
            foreach (ModelActivityFlowRevision modelActivityFlowRevision in result.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                // The caller's point, not ContextRevisionPointId, is written onto each flow, so
                // the flows navigate at the point that was requested.
                modelActivityFlowRevision.ContextRevisionPointId = contextRevisionPointId;
                // Only flows that are not deletions are kept.
                filteredResult.Add(modelActivityFlowRevision);
            }
            // Returned read-only.
            return new ReadOnlyCollection<ModelActivityFlowRevision>(filteredResult);
        }

        /// <summary>
        /// Returns the value of role 'incomingModelActivityFlow'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityFlowRevision> GetIncomingModelActivityFlow(long contextRevisionPointId)
        {
            // Incoming counterpart of the explicit-point overload above.
            IList<ModelActivityFlowRevision> result = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ModelActivityFlowRevision>(_session, "ModelActivityFlowRevision", "ModelActivityFlowId", "ModelActivityFlowRevisionPointId", "ServerElement", _modelActivityElementId, contextRevisionPointId);
            // A fresh list is built per call.
            IList<ModelActivityFlowRevision> filteredResult = new List<ModelActivityFlowRevision>();
            // Deletion revisions are skipped.
            foreach (ModelActivityFlowRevision modelActivityFlowRevision in result.Where(q => q.RevisionKind != EntityRevisionKind.Delete))
            {
                // Stamps the requested point onto each kept flow.
                modelActivityFlowRevision.ContextRevisionPointId = contextRevisionPointId;
                // Only flows that pass the filter are collected.
                filteredResult.Add(modelActivityFlowRevision);
            }
            // Returned read-only and possibly empty.
            return new ReadOnlyCollection<ModelActivityFlowRevision>(filteredResult);
        }
        /// <summary>
        /// Returns the reference to entity 'CalledModelActivity'.
        /// </summary>
        public virtual long? GetCalledModelActivityId()
        {
            // Returns the stored reference without a query or session access; null means no called
            // activity is recorded.
            return _calledModelActivity;
        }

        /// <summary>
        /// Returns the value of role 'objectClass'.
        /// </summary>
        public virtual IClassRevision GetObjectClass(IEntityRevisionCache entityRevisionCache)
        {
            // Keeps ContextRevisionPointId and passes the caller's cache to the service.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevision<IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "ModelActivityObjectElement", "IClassRevisionPointId", _modelActivityElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the value of role 'modelActivityGroupReferences'.
        /// </summary>
        public virtual ReadOnlyCollection<ModelActivityGroupElementReferenceRevision> GetModelActivityGroupReferences(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-aware variant of the group-reference query at ContextRevisionPointId.
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ModelActivityGroupElementReferenceRevision>(_session, "IElementRevision", "ModelActivityGroupElementReferenceRevision", "ModelActivityGroupElementReferenceId", "ModelActivityElement", "ModelActivityGroupElementReferenceRevisionPointId", _modelActivityElementId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Returns the value of role 'calledModelActivity'.
        /// </summary>
        public virtual ModelActivityRevision GetCalledModelActivity(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-aware variant of the called-activity lookup, still keyed on
            // _calledModelActivity.
            return RevisionQueryService.GetInverseRelationshipRevision<ModelActivityRevision>(_session, "IElementRevision", "ModelActivityRevision", "ModelActivityId", "ModelActivityRevisionPointId", _calledModelActivity, ContextRevisionPointId, entityRevisionCache);
        }
        #endregion

        #region Non-Navigable Properties

        /// <summary>
        /// Nullable id of the called activity; it is read by the called-activity lookups and
        /// returned unchanged by GetCalledModelActivityId.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Protected fields are visible to auto-generated clients.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Protected visibility is required by design.")]
        
        protected long? _calledModelActivity;

        #endregion
        #region Fields

        /// <summary>
        /// Attribute 'modelActivityElementRevisionPointId'
        /// </summary>
        private long _modelActivityElementRevisionPointId;

        /// <summary>
        /// Attribute 'modelActivityElementId'
        /// </summary>
        private long _modelActivityElementId;

        /// <summary>
        /// Attribute 'kind'
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityElementKind _kind;

        /// <summary>
        /// Attribute 'note'
        /// </summary>
        private string _note;

        /// <summary>
        /// Attribute 'objectIsMultiple'
        /// </summary>
        private System.Nullable<bool> _objectIsMultiple;

        /// <summary>
        /// Attribute 'objectState'
        /// </summary>
        private string _objectState;

        /// <summary>
        /// Attribute 'forkJoinKind'
        /// </summary>
        private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityForkJoinKind _forkJoinKind;
        #endregion

    }
}
