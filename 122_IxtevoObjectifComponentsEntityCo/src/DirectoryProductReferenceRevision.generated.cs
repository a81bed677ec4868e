/*
 * Maps one stored revision of a directory product reference and resolves the directory product
 * revisions it points to. Plain ids sit in fields behind getter-only properties. Each navigation
 * member passes a stored product id and a revision point to RevisionQueryService, which looks up
 * the matching DirectoryProductRevision through the class's session. The property forms use the
 * object's own context revision point, while the overloads let a caller choose another point or
 * supply a revision cache.
 */
using System;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
		[Serializable]
		[RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProductReference))]
		public partial class DirectoryProductReferenceRevision : IElementRevision
		{
			/// <summary>
			/// Only a getter exposes this field, so code using the property cannot change which
			/// revision the object stands for.
			/// </summary>
			private long _directoryProductReferenceRevisionPointId;
			/// <summary>
			///  
			/// Primary key 
			///  
			/// </summary>
			public virtual long DirectoryProductReferenceRevisionPointId
      {
				get { return _directoryProductReferenceRevisionPointId; }
			}
    
			/// <summary>
			/// Unlike the revision point id, this value stays the same from one revision to the
			/// next, so it picks the entity while the other picks the version.
			/// </summary>
			private long _directoryProductReferenceId;
			/// <summary>
			///  
			/// Primary key of the envelope and forms that are identical for all revisions of the entity. 
			///  
			/// </summary>
			public virtual long DirectoryProductReferenceId
      {
				get { return _directoryProductReferenceId; }
			}
  		//many-to-one association

    	protected long _referencedDirectoryProduct;
			/// <summary>
			/// Each read calls the service again with the stored product id and this object's
			/// context revision point, naming the DirectoryProductRevision table and its id and
			/// revision point columns; nothing is kept between reads.
			/// </summary>
			public virtual DirectoryProductRevision ReferencedDirectoryProduct {
				get { return  RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _referencedDirectoryProduct, this.ContextRevisionPointId); }
			}
			/// <summary>
			/// Same lookup with a revision point chosen by the caller, for example an earlier point
			/// to see the product as it stood then instead of at this object's context point.
			/// </summary>
			public virtual DirectoryProductRevision GetReferencedDirectoryProduct(long contextRevisionPointId) { 
				return  RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _referencedDirectoryProduct, contextRevisionPointId);
			}
  		//inherited mapping
    	/// <summary>
	    /// Subsets:Owner
	    /// </summary>
	    [SubsetsAttribute(typeof(IElementRevision), "Owner")]
			public virtual DirectoryProductRevision ParentDirectoryProduct {
				// Resolves the owner through the inverse-mapping lookup, which takes no interface
				// name, and uses the _owner id rather than the referenced-product id.
				get { return  RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, this.ContextRevisionPointId); }
			}
			public virtual DirectoryProductRevision GetParentDirectoryProduct(long contextRevisionPointId) { 
				return  RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, contextRevisionPointId);
			}
		#region Public properties and methods we do not which to see in RIA
			/// <summary>
			/// Returns the stored id without any lookup; the long widens to long?, so this never
			/// yields null.
			/// </summary>
			public virtual long? GetReferencedDirectoryProductId() { 
				return _referencedDirectoryProduct;
			}
		#endregion

		#region Public methods we don't present to RIA
			/// <summary>
			/// The cache is handed to the service as an extra argument; apart from that the call
			/// matches the ReferencedDirectoryProduct getter.
			/// </summary>
			public virtual DirectoryProductRevision GetReferencedDirectoryProduct(IEntityRevisionCache entityRevisionCache) {
				// use the context RevPtId of the current object
				return RevisionQueryService.GetInverseRelationshipRevision<DirectoryProductRevision>(_session, "IElementRevision", "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _referencedDirectoryProduct, this.ContextRevisionPointId, entityRevisionCache);
			}
		#endregion
	}
}
