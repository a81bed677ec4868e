/*
 * Read-only revision snapshot of a source file element. It stores a code page value and reaches
 * two kinds of child revisions. File items come from a persistent relationship on the SourceFile
 * column. Uninterpreted text fields come from an owner mapping on Owner, both keyed by this file's
 * entity id. The text-field list skips deleted revisions and sets each kept item's context point.
 * The file-item list is returned as the service gives it. The parent package is looked up from the
 * inherited _owner key. Each relationship is a property at this instance's ContextRevisionPointId
 * or a Get method taking an explicit point. A cache overload exists for the file items.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using System.Diagnostics.CodeAnalysis;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using System.Collections;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	
	[RevisionedEntityType(typeof(SourceFile))]
	public class SourceFileRevision: IElementRevision
	{
		public virtual long SourceFileRevisionPointId
		{
			get
			{
				return this._sourceFileRevisionPointId;
			}
		}
	
		public virtual long SourceFileId
		{
			get
			{
				return this._sourceFileId;
			}
		}
	
		public virtual long CodePage
		{
			get
			{
				return this._codePage;
			}
		}
	
		public virtual ReadOnlyCollection<FileItemRevision> SourceFileItems
		{
			get
			{
				// Uses a different service method from UninterpretedTextFields: a persistent
				// relationship keyed by the SourceFile column. The collection is returned
				// directly, with no Delete filtering or context stamping in this class.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FileItemRevision>(this._session, "FileItemRevision", "FileItemRevision", "FileItemId", "SourceFile", "FileItemRevisionPointId", this._sourceFileId, this.ContextRevisionPointId);
			}
		}
	
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<IUninterpretedTextFieldRevision> UninterpretedTextFields
		{
			get
			{
				// Finds text field revisions whose Owner is _sourceFileId, the entity id, so the
				// result covers the file as a whole. The context point then picks each field's
				// revision.
				var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUninterpretedTextFieldRevision>(this._session, "IUninterpretedTextFieldRevision", "IUninterpretedTextFieldId", "IUninterpretedTextFieldRevisionPointId", "Owner", this._sourceFileId, this.ContextRevisionPointId);
				IList<IUninterpretedTextFieldRevision> copies = new List<IUninterpretedTextFieldRevision>();
				// Skips fields whose revision at this point is a Delete. Example: two fields, one
				// deleted, give a one-item collection.
				foreach (IUninterpretedTextFieldRevision item in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Each field's parent properties query with its own ContextRevisionPointId.
					// Setting it here means navigating from a field back to this file uses the
					// same point.
					item.ContextRevisionPointId = this.ContextRevisionPointId;
					copies.Add(item);
				}

				return new ReadOnlyCollection<IUninterpretedTextFieldRevision>(copies);
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IPackageRevision ParentAsPackage
		{
			get
			{
				// Looks up the owning package revision from the inherited _owner key at this
				// instance's context point.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		public virtual ReadOnlyCollection<FileItemRevision> GetSourceFileItems(long contextRevisionPointId)
		{
			// Same pass-through query as SourceFileItems, at the given point.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FileItemRevision>(this._session, "FileItemRevision", "FileItemRevision", "FileItemId", "SourceFile", "FileItemRevisionPointId", this._sourceFileId, contextRevisionPointId);
		}
	
		public virtual ReadOnlyCollection<IUninterpretedTextFieldRevision> GetUninterpretedTextFields(long contextRevisionPointId)
		{
			// Same filtering and stamping as UninterpretedTextFields, with the given point used
			// for both the query and the items.
			var all = RevisionQueryService.GetOwnerMappingRelationshipRevisions<IUninterpretedTextFieldRevision>(this._session, "IUninterpretedTextFieldRevision", "IUninterpretedTextFieldId", "IUninterpretedTextFieldRevisionPointId", "Owner", this._sourceFileId, contextRevisionPointId);
			IList<IUninterpretedTextFieldRevision> copies = new List<IUninterpretedTextFieldRevision>();
			foreach (IUninterpretedTextFieldRevision item in all.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				copies.Add(item);
			}

			return new ReadOnlyCollection<IUninterpretedTextFieldRevision>(copies);
		}
	
		public virtual IPackageRevision GetParentAsPackage(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IPackageRevision>(this._session, "IPackageRevision", "IPackageId", "IPackageRevisionPointId", this._owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// Same file-item query as SourceFileItems, at this instance's context point, with the
		/// given cache passed through to the service.
		/// </summary>
		public virtual ReadOnlyCollection<FileItemRevision> GetSourceFileItems(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<FileItemRevision>(this._session, "FileItemRevision", "FileItemRevision", "FileItemId", "SourceFile", "FileItemRevisionPointId", this._sourceFileId, this.ContextRevisionPointId, entityRevisionCache);
        }
        
		private long _sourceFileRevisionPointId;
		/// <summary>
		/// Used as the owner key for both child queries, so it must be the entity id and not the
		/// revision-point id.
		/// </summary>
		private long _sourceFileId;
		private long _codePage;
	}
}
