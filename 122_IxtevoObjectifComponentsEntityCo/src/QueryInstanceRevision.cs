/*
 * Exposes one revision of a query instance as read-only data, plus links to related revisions that
 * are looked up each time they are read. Scalar settings come straight from private fields. Every
 * relationship is fetched through RevisionQueryService, passing the session, table and column
 * names, the relevant key and a revision point. Parameterless properties resolve at the instance's
 * own ContextRevisionPointId, the overloads taking a long resolve at the caller's point, and the
 * overloads taking an IEntityRevisionCache use the instance's point plus that cache. The
 * owner-mapped and client collections drop revisions whose RevisionKind is Delete and stamp each
 * remaining item with the revision point used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Linq;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    /// <summary>
    /// Ties this revision type to the QueryInstance entity. The class exposes getters only and
    /// nothing in it assigns the fields, so their values reflect whatever populated this revision
    /// instance.
    /// </summary>
    [RevisionedEntityType(typeof(QueryInstance))]
    public class QueryInstanceRevision : IElementRevision
    {
        #region Fields

        /// <summary>
        /// Identifies this revision point record. It is distinct from _queryInstanceId, which is
        /// the key passed to every owned and client collection lookup below.
        /// </summary>
        private long _queryInstanceRevisionPointId;
        /// <summary>
        /// The query instance key shared by the owned and client lookups; QueryInstanceId hands it
        /// out unchanged.
        /// </summary>
        private long _queryInstanceId;
        private string _whereConditions;
        private ExecutionKind _executionKind;
        /// <summary>
        /// Raw foreign key for the query type. QueryType and GetQueryType resolve it to a
        /// QueryTypeRevision, while GetQueryTypeId returns it without any lookup.
        /// </summary>
        protected long _queryType;
        private string _contextMenuConfiguration;
        private byte[] _icon;
        private string _toCreateEntityType;
        private string _toCreateEntityStereotype;
        private bool _showToCreateEntityRow;
        private string _toCreateEntityDefaultValues;
        #endregion

        /// <summary>
        /// Nullable foreign key for the create target. It is passed as is to the inverse
        /// relationship lookup, so a null key reaches RevisionQueryService unchanged.
        /// </summary>
        protected Nullable<long> _toCreateEntityTarget;

        private bool _showMultiLineRTF;
        private string _contextWhereConditions;
        private bool _showRowNumbers;
        /// <summary>
        /// Nullable paging settings keep a missing value distinct from false or zero; the matching
        /// properties return null in that case.
        /// </summary>
        private Nullable<bool> _gridPagingIsEnabled;
        private Nullable<long> _gridPagingDefaultSize;
        private bool _showRTFAsPlainText;

        #region Properties

        public virtual long QueryInstanceRevisionPointId
        {
            get{ return _queryInstanceRevisionPointId; }
        }

        public virtual long QueryInstanceId
        {
            get{ return _queryInstanceId; }
        }

        [LargeTextFormat("Undefined")]		
        public virtual string WhereConditions
        {
            get{ return _whereConditions; }
        }

        public virtual ExecutionKind ExecutionKind
        {
            get{ return _executionKind; }
        }

        /// <summary>
        /// Looked up again on every read, with no caching in this class, at the revision point
        /// currently held in ContextRevisionPointId, so changing that value changes what later
        /// reads return.
        /// </summary>
        public virtual QueryTypeRevision QueryType
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<QueryTypeRevision>(_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", _queryType, ContextRevisionPointId); }
        }

        /// <summary>
        /// Owner-mapped children: query property revisions whose Owner column holds this query
        /// instance's id, fetched again on each access.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual ReadOnlyCollection<QueryPropertyRevision> QueryProperties
        {
            get
            {
                // Filter out eventual Deleted Elements
                var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryPropertyRevision>(_session, "QueryPropertyRevision", "QueryPropertyId", "QueryPropertyRevisionPointId", "Owner", _queryInstanceId, ContextRevisionPointId);
                // Copies the kept items into a fresh list so the returned ReadOnlyCollection wraps
                // only the filtered items. An empty service result yields an empty collection
                // rather than null.
                IList<QueryPropertyRevision> result = new List<QueryPropertyRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    // Stamps each kept revision with this instance's revision point so its own
                    // relationship properties resolve at the same point. The object returned by
                    // the service is modified in place.
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(item);
                }

                return new ReadOnlyCollection<QueryPropertyRevision>(result);
            }
        }

        /// <summary>
        /// Owner-mapped like QueryProperties, but reduced to a single element: of the non-deleted
        /// child query instances, only the first in the order the service returns them is used.
        /// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
        public virtual QueryInstanceRevision DetailQueryInstance
        {
            get
            {
                // Filter out eventual Deleted Elements
                var tmp =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceRevision>(_session,
                        "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", "Owner", _queryInstanceId,
                        ContextRevisionPointId);
                IList<QueryInstanceRevision> result = new List<QueryInstanceRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(item);
                }

                // For example, if the service returns a Delete revision followed by a Modify
                // revision, the filter keeps only the second, and that one is returned. If every
                // child is deleted or there are none, the result is null.
                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
            }
        }

        /// <summary>
        /// MasterQueryInstance, Package and ParentAsPattern all resolve the same _owner key. They
        /// differ only in the target type and the table and column names given to the inverse
        /// mapping lookup.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual QueryInstanceRevision MasterQueryInstance
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(_session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", _owner, ContextRevisionPointId); }
        }

        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, ContextRevisionPointId); }
        }

        /// <summary>
        /// Client collections find references whose ServerElement column holds this query
        /// instance's id, the reverse direction of the Owner-based collections above.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<QueryInstanceReferenceRevision> QueryInstanceReferences
        {
            get
            {
                // Filter out eventual Deleted Elements
                var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceReferenceRevision>(_session, "QueryInstanceReferenceRevision", "QueryInstanceReferenceId", "QueryInstanceReferenceRevisionPointId", "ServerElement", _queryInstanceId, ContextRevisionPointId);
                IList<QueryInstanceReferenceRevision> result = new List<QueryInstanceReferenceRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(item);
                }

                return new ReadOnlyCollection<QueryInstanceReferenceRevision>(result);
            }
        }

        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> DocumentTemplateReferences
        {
            get
            {
                // Filter out eventual Deleted Elements
                var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision>(_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ServerElement", _queryInstanceId, ContextRevisionPointId);
                IList<DocumentTemplateReferenceRevision> result = new List<DocumentTemplateReferenceRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(item);
                }

                return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(result);
            }
        }

        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<DocumentReferenceRevision> DocumentReferences
        {
            get
            {
                // Filter out eventual Deleted Elements
                var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session, "DocumentReferenceRevision", "DocumentReferenceId", "DocumentReferenceRevisionPointId", "ServerElement", _queryInstanceId, ContextRevisionPointId);
                IList<DocumentReferenceRevision> result = new List<DocumentReferenceRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(item);
                }

                return new ReadOnlyCollection<DocumentReferenceRevision>(result);
            }
        }

        #endregion

        #region Method access Relationships

        /// <summary>
        /// Same lookup as the QueryType property, but at the revision point the caller gives
        /// instead of ContextRevisionPointId. The instance's own context value is left untouched.
        /// </summary>
        public virtual QueryTypeRevision GetQueryType(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<QueryTypeRevision>(_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", _queryType, contextRevisionPointId);
        }

        public virtual ReadOnlyCollection<QueryPropertyRevision> GetQueryProperties(long contextRevisionPointId)
        {
            // Filter out eventual Deleted Elements
            var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryPropertyRevision>(_session, "QueryPropertyRevision", "QueryPropertyId", "QueryPropertyRevisionPointId", "Owner", _queryInstanceId, contextRevisionPointId);
            IList<QueryPropertyRevision> result = new List<QueryPropertyRevision>();
            foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                // Items are stamped with the caller's point, not the instance's. Calling
                // GetQueryProperties(42), for example, yields properties whose later navigation
                // also resolves at point 42.
                item.ContextRevisionPointId = contextRevisionPointId;
                result.Add(item);
            }

            return new ReadOnlyCollection<QueryPropertyRevision>(result);
        }

        /// <summary>
        /// Method form of DetailQueryInstance: the same Delete filter and first-match rule, with
        /// the returned child stamped with the given revision point, and null when no non-deleted
        /// child exists at that point.
        /// </summary>
        public virtual QueryInstanceRevision GetDetailQueryInstance(long contextRevisionPointId)
        {
            // Filter out eventual Deleted Elements
                var tmp =
                    RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceRevision>(_session,
                        "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", "Owner", _queryInstanceId,
                        contextRevisionPointId);
                IList<QueryInstanceRevision> result = new List<QueryInstanceRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = contextRevisionPointId;
                    result.Add(item);
                }

                if (result.Count > 0)
                {
                    return result[0];
                }
                return null;
        }

        /// <summary>
        /// Resolves the owner as a query instance at the caller's revision point. It pairs with
        /// MasterQueryInstance the way GetDetailQueryInstance pairs with DetailQueryInstance.
        /// </summary>
        public virtual QueryInstanceRevision GetMasterQueryInstance(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<QueryInstanceRevision>(_session, "QueryInstanceRevision", "QueryInstanceId", "QueryInstanceRevisionPointId", _owner, contextRevisionPointId);
        }

        public virtual IPackageRevision GetPackage(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(_session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", _owner, contextRevisionPointId);
        }

        /// <summary>
        /// Keeps the Delete filter and stamping of the QueryInstanceReferences property, but
        /// applies the caller's revision point to both the lookup and the returned items.
        /// </summary>
        public virtual ReadOnlyCollection<QueryInstanceReferenceRevision> GetQueryInstanceReferences(long contextRevisionPointId)
        {
            var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<QueryInstanceReferenceRevision>(_session, "QueryInstanceReferenceRevision", "QueryInstanceReferenceId", "QueryInstanceReferenceRevisionPointId", "ServerElement", _queryInstanceId, contextRevisionPointId);
            IList<QueryInstanceReferenceRevision> result = new List<QueryInstanceReferenceRevision>();
            foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                result.Add(item);
            }

            return new ReadOnlyCollection<QueryInstanceReferenceRevision>(result);
        }

        public virtual ReadOnlyCollection<DocumentTemplateReferenceRevision> GetDocumentTemplateReferences(long contextRevisionPointId)
        {
            var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentTemplateReferenceRevision>(_session, "DocumentTemplateReferenceRevision", "DocumentTemplateReferenceId", "DocumentTemplateReferenceRevisionPointId", "ServerElement", _queryInstanceId, contextRevisionPointId);
            IList<DocumentTemplateReferenceRevision> result = new List<DocumentTemplateReferenceRevision>();
            foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                result.Add(item);
            }

            return new ReadOnlyCollection<DocumentTemplateReferenceRevision>(result);
        }

        public virtual ReadOnlyCollection<DocumentReferenceRevision> GetDocumentReferences(long contextRevisionPointId)
        {
            var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<DocumentReferenceRevision>(_session, "DocumentReferenceRevision", "DocumentReferenceId", "DocumentReferenceRevisionPointId", "ServerElement", _queryInstanceId, contextRevisionPointId);
            IList<DocumentReferenceRevision> result = new List<DocumentReferenceRevision>();
            foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                result.Add(item);
            }

            return new ReadOnlyCollection<DocumentReferenceRevision>(result);
        }

        #endregion
        /// <summary>
        /// A third view of _owner, resolving it as a pattern revision at the instance's current
        /// revision point.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId); }
        }

        public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
        }
        /// <summary>
        /// Configuration text marked as XML. It is returned as stored, with no parsing or checking
        /// in this class.
        /// </summary>
        [LargeTextFormat("XML")]
        public virtual string ContextMenuConfiguration
        {
            get { return _contextMenuConfiguration; }
        }
        /// <summary>
        /// Another client collection keyed by the ServerElement column, with the same Delete
        /// filtering and stamping at the instance's revision point.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
        public virtual ReadOnlyCollection<FormReferenceRevision> FormReferences
        {
            get
            {
                // Filter out eventual Deleted Elements
                var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormReferenceRevision>(_session, "FormReferenceRevision", "FormReferenceId", "FormReferenceRevisionPointId", "ServerElement", _queryInstanceId, ContextRevisionPointId);
                IList<FormReferenceRevision> result = new List<FormReferenceRevision>();
                foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
                {
                    item.ContextRevisionPointId = ContextRevisionPointId;
                    result.Add(item);
                }

                return new ReadOnlyCollection<FormReferenceRevision>(result);
            }
        }
        /// <summary>
        /// Returns the field's array reference, not a copy, so a caller that writes into it changes
        /// the array this revision holds.
        /// </summary>
        [ByteArrayFormat("Icon")]
        public virtual byte[] Icon
        {
            get { return _icon; }
        }
        /// <summary>
        /// This persistent relationship lookup matches the QueryInstance column against
        /// _queryInstanceId. Its result is returned straight from the service, without the
        /// RevisionKind filtering or context stamping that the owner-mapped collections apply in
        /// this class.
        /// </summary>
        public virtual ReadOnlyCollection<QueryInstanceContextElementRevision> ContextElements
        {
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<QueryInstanceContextElementRevision>(_session, "QueryInstanceContextElementRevision", "QueryInstanceContextElementRevision", "QueryInstanceContextElementId", "QueryInstance", "QueryInstanceContextElementRevisionPointId", _queryInstanceId, ContextRevisionPointId); }
        }

        public virtual ReadOnlyCollection<FormReferenceRevision> GetFormReferences(long contextRevisionPointId)
        {
            // Filter out eventual Deleted Elements
            var tmp = RevisionQueryService.GetOwnerMappingRelationshipRevisions<FormReferenceRevision>(_session, "FormReferenceRevision", "FormReferenceId", "FormReferenceRevisionPointId", "ServerElement", _queryInstanceId, contextRevisionPointId);
            IList<FormReferenceRevision> result = new List<FormReferenceRevision>();
            foreach (var item in tmp.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
            {
                item.ContextRevisionPointId = contextRevisionPointId;
                result.Add(item);
            }

            return new ReadOnlyCollection<FormReferenceRevision>(result);
        }

        public virtual string ToCreateEntityType
        {
            get { return _toCreateEntityType; }
        }
        #region Method access Relationships

        /// <summary>
        /// Method form of ContextElements at the caller's revision point, again passing the service
        /// result through as returned.
        /// </summary>
        public virtual ReadOnlyCollection<QueryInstanceContextElementRevision> GetContextElements(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<QueryInstanceContextElementRevision>(_session, "QueryInstanceContextElementRevision", "QueryInstanceContextElementRevision", "QueryInstanceContextElementId", "QueryInstance", "QueryInstanceContextElementRevisionPointId", _queryInstanceId, contextRevisionPointId);
        }

        #endregion
        public virtual string ToCreateEntityStereotype
        {
            get { return _toCreateEntityStereotype; }
        }
        public virtual bool ShowToCreateEntityRow
        {
            get { return _showToCreateEntityRow; }
        }
        [LargeTextFormat("Undefined")]		
        public virtual string ToCreateEntityDefaultValues
        {
            get{ return _toCreateEntityDefaultValues; }
        }
        /// <summary>
        /// Resolves the nullable _toCreateEntityTarget key as a generic element revision, so
        /// callers receive only the IElementRevision interface rather than a concrete revision
        /// type.
        /// </summary>
        public virtual IElementRevision ToCreateEntityTarget
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _toCreateEntityTarget, ContextRevisionPointId); }
        }

        public virtual IElementRevision GetToCreateEntityTarget(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _toCreateEntityTarget, contextRevisionPointId);
        }
        public virtual bool ShowMultiLineRTF
        {
            get { return _showMultiLineRTF; }
        }
        /// <summary>
        /// Finds forms whose ContextQueryInstance column holds this query instance's id. As with
        /// ContextElements, the service result is returned as is.
        /// </summary>
        public virtual ReadOnlyCollection<FormRevision> Forms
        {
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FormRevision>(_session, "IElementRevision", "FormRevision", "FormId", "ContextQueryInstance", "FormRevisionPointId", _queryInstanceId, ContextRevisionPointId); }
        }

        #region Method access Relationships

        public virtual ReadOnlyCollection<FormRevision> GetForms(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FormRevision>(_session, "IElementRevision", "FormRevision", "FormId", "ContextQueryInstance", "FormRevisionPointId", _queryInstanceId, contextRevisionPointId);
        }

        #endregion
        /// <summary>
        /// Stored text returned as is. This class neither evaluates it nor combines it with
        /// WhereConditions.
        /// </summary>
        [LargeTextFormat("Undefined")]		
        public virtual string ContextWhereConditions
        {
            get{ return _contextWhereConditions; }
        }
        public virtual bool ShowRowNumbers
        {
            get { return _showRowNumbers; }
        }

        #region Methods to get Foreign Key values

        /// <summary>
        /// _queryType is a non-nullable long, so the result converted to Nullable&lt;long&gt;
        /// always has a value; a stored zero comes back as zero, not null.
        /// </summary>
        public virtual Nullable<long> GetQueryTypeId()
        {
            return _queryType;
        }

        /// <summary>
        /// Unlike GetQueryTypeId, this can return null, matching the nullable field, and it gives
        /// the raw key without any lookup.
        /// </summary>
        public virtual Nullable<long> GetToCreateEntityTargetId()
        {
            return _toCreateEntityTarget;
        }

        #endregion
        /// <summary>
        /// Null means the setting has no stored value; this class applies no default.
        /// </summary>
        public virtual Nullable<bool> GridPagingIsEnabled
        {
            get{ return _gridPagingIsEnabled; }
        }

        public virtual Nullable<long> GridPagingDefaultSize
        {
            get{ return _gridPagingDefaultSize; }
        }

        #region Method access Relationships 'With EntityRevisionCache'

        /// <summary>
        /// These cache overloads keep the instance's own ContextRevisionPointId and only add the
        /// cache argument, so unlike the long overloads they cannot change the revision point. The
        /// cache is forwarded to RevisionQueryService without any handling here.
        /// </summary>
        public virtual ReadOnlyCollection<FormRevision> GetForms(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FormRevision>(_session, "IElementRevision", "FormRevision", "FormId", "ContextQueryInstance", "FormRevisionPointId", _queryInstanceId, ContextRevisionPointId, entityRevisionCache);
        }

        /// <summary>
        /// Same resolution as the QueryType property, with the supplied cache passed along as the
        /// last argument.
        /// </summary>
        public virtual QueryTypeRevision GetQueryType(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<QueryTypeRevision>(_session, "IElementRevision", "QueryTypeRevision", "QueryTypeId", "QueryTypeRevisionPointId", _queryType, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual IElementRevision GetToCreateEntityTarget(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _toCreateEntityTarget, ContextRevisionPointId, entityRevisionCache);
        }

        public virtual ReadOnlyCollection<QueryInstanceContextElementRevision> GetContextElements(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<QueryInstanceContextElementRevision>(_session, "QueryInstanceContextElementRevision", "QueryInstanceContextElementRevision", "QueryInstanceContextElementId", "QueryInstance", "QueryInstanceContextElementRevisionPointId", _queryInstanceId, ContextRevisionPointId, entityRevisionCache);
        }

        #endregion
        /// <summary>
        /// Plain stored flag. It sits alongside ShowMultiLineRTF, but nothing in this class
        /// combines the two.
        /// </summary>
        public virtual bool ShowRTFAsPlainText
        {
            get{ return _showRTFAsPlainText; }
        }

	}
}
