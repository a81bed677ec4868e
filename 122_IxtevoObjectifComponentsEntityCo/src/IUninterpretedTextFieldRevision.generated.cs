/*
 * Revision snapshot of an uninterpreted text field element. It stores only its revision-point id
 * and its entity id. Its owner is looked up from the inherited _owner key as either a class
 * revision or a source file revision. Both parent properties use this instance's
 * ContextRevisionPointId. SourceFileRevision sets that point on each field it returns, so
 * navigating back from a field uses the same point. The Get methods take an explicit point.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using System.Diagnostics.CodeAnalysis;
	using System.Collections.Concurrent;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	
	[RevisionedEntityType(typeof(IUninterpretedTextField))]
	public class IUninterpretedTextFieldRevision: IElementRevision
	{
		public virtual long IUninterpretedTextFieldRevisionPointId
		{
			get
			{
				return this._iUninterpretedTextFieldRevisionPointId;
			}
		}
	
		public virtual long IUninterpretedTextFieldId
		{
			get
			{
				return this._iUninterpretedTextFieldId;
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IClassRevision ParentAsClass
		{
			get
			{
				// Looks up the owner as a class revision. ParentAsSourceFile passes the same
				// _owner key, and only the entity type and key columns the service searches
				// differ.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual SourceFileRevision ParentAsSourceFile
		{
			get
			{
				// Looks up the owner as a source file revision at this instance's context point,
				// searching by the SourceFileId and SourceFileRevisionPointId columns.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<SourceFileRevision>(this._session, "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		public virtual IClassRevision GetParentAsClass(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(this._session, "IClassRevision", "IClassId", "IClassRevisionPointId", this._owner, contextRevisionPointId);
		}
	
		/// <summary>
		/// Same lookup as ParentAsSourceFile at an explicit point, without changing
		/// ContextRevisionPointId.
		/// </summary>
		public virtual SourceFileRevision GetParentAsSourceFile(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<SourceFileRevision>(this._session, "SourceFileRevision", "SourceFileId", "SourceFileRevisionPointId", this._owner, contextRevisionPointId);
		}
		
		private long _iUninterpretedTextFieldRevisionPointId;
		private long _iUninterpretedTextFieldId;
	}
}
