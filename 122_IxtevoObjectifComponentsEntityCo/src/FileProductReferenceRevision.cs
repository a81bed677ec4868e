/*
 * Holds one revision of a file product reference: its revision point id and reference id, plus the
 * parent directory product revision resolved on demand from the stored owner id. The class is
 * partial.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	[RevisionedEntityType(typeof(FileProductReference))]
	public partial class FileProductReferenceRevision: IElementRevision
	{
		/// <summary>
		/// Key of this revision record, kept separate from the id of the reference it belongs to.
		/// </summary>
		private long _fileProductReferenceRevisionPointId;
		private long _fileProductReferenceId;

		public virtual long FileProductReferenceRevisionPointId
		{
			get { return _fileProductReferenceRevisionPointId; }
		}
	
		public virtual long FileProductReferenceId
		{
			get { return _fileProductReferenceId; }
		}



		/// <summary>
		/// Resolves the owner id as a directory product revision at ContextRevisionPointId; the
		/// overload below reads at an explicit point instead.
		/// </summary>
		[Subsets(typeof(IElementRevision), nameof(Owner))]
		public virtual DirectoryProductRevision ParentDirectoryProduct
		{
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, ContextRevisionPointId); }
		}

		public virtual DirectoryProductRevision GetParentDirectoryProduct(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<DirectoryProductRevision>(_session, "DirectoryProductRevision", "DirectoryProductId", "DirectoryProductRevisionPointId", _owner, contextRevisionPointId);
		}
				
	}
}
