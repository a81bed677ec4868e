/*
 * Read-only revision snapshot of one enumeration value. It stores a technical name, a value
 * string, an RTF note and an id. Parent looks up the owning enumeration's revision from the
 * inherited _owner key. The property uses this instance's ContextRevisionPointId, which
 * IEnumerationRevision sets on each value it returns. GetParent takes an explicit point instead.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using System.Diagnostics.CodeAnalysis;
	using System;
	using System.Collections.Concurrent;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	
	[RevisionedEntityType(typeof(IEnumerationValue))]
	public class IEnumerationValueRevision: IElementRevision
	{
		public virtual long IEnumerationValueRevisionPointId
		{
			get
			{
				return this._iEnumerationValueRevisionPointId;
			}
		}
	
		public virtual long IEnumerationValueId
		{
			get
			{
				return this._iEnumerationValueId;
			}
		}
	
		public virtual string TechnicalName
		{
			get
			{
				return this._technicalName;
			}
		}
	
		/// <summary>
		/// The value is kept as a string rather than a number.
		/// </summary>
		public virtual string Value
		{
			get
			{
				return this._value;
			}
		}
	
		[LargeTextFormat("RTF")]
		public virtual string Note
		{
			get
			{
				return this._note;
			}
		}
	
		public virtual Guid MddId
		{
			get
			{
				return this._mddId;
			}
		}
	
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IEnumerationRevision Parent
		{
			get
			{
				// Looks up the owning enumeration's revision at this instance's context point,
				// searching by the IEnumerationId and IEnumerationRevisionPointId columns.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IEnumerationRevision>(this._session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
	
		/// <summary>
		/// Same lookup as Parent at a caller-chosen point. ContextRevisionPointId is left
		/// unchanged.
		/// </summary>
		public virtual IEnumerationRevision GetParent(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IEnumerationRevision>(this._session, "IEnumerationRevision", "IEnumerationId", "IEnumerationRevisionPointId", this._owner, contextRevisionPointId);
		}
		
		private long _iEnumerationValueRevisionPointId;
		private long _iEnumerationValueId;
		private string _technicalName;
		private string _value;
		private string _note;
		private System.Guid _mddId;
	}
}
