using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Class representing a revision of the IParameter entity.
	/// </summary>
	[RevisionedEntityType(typeof(IParameter))]
	public class IParameterRevision : IElementRevision
	{
		#region Attributes		
		private long _iParameterRevisionPointId;
		private long _iParameterId;
		private long _constant;
		private string _technicalName;
		private long _specifiers;
		/// <summary>
		/// Nullable because a parameter may have no type; the null is passed on unchanged to the
		/// type lookup.
		/// </summary>
		protected System.Nullable<long> _type;
		#endregion
		
		#region Properties
		/// <summary>
		/// Gets the IParameterRevisionPointId
		/// </summary>
		/// <returns>This instance IParameterRevisionPointId</returns>
		public virtual long IParameterRevisionPointId
		{
			get { return this._iParameterRevisionPointId; }
		}

		/// <summary>
		/// Gets the IParameterId
		/// </summary>
		/// <returns>This instance IParameterId</returns>
		public virtual long IParameterId
		{
			get { return this._iParameterId; }
		}

		/// <summary>
		/// Gets the Constant
		/// </summary>
		/// <returns>This instance Constant</returns>
		public virtual long Constant
		{
			get { return this._constant; }
		}

		/// <summary>
		/// Gets the TechnicalName
		/// </summary>
		/// <returns>This instance TechnicalName</returns>
		public virtual string TechnicalName
		{
			get { return this._technicalName; }
		}

		/// <summary>
		/// Gets the Specifiers
		/// </summary>
		/// <returns>This instance Specifiers</returns>
		public virtual long Specifiers
		{
			get { return this._specifiers; }
		}
		#endregion

#region Navigation Methods

				/// <summary> 
		/// Gets the Type.
		/// </summary>
		/// <returns>The Type.</returns>
		public virtual ITypeRevision Type
		{
			get
			{				
				// Looks up the type by entity id at ContextRevisionPointId; what it returns when
				// _type is null depends on RevisionQueryService.
				return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._type, this.ContextRevisionPointId);
			}
		}

				/// <summary> 
		/// Gets the ClassProperty.
		/// </summary>
		/// <returns>The ClassProperty.</returns>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IClassPropertyRevision ClassProperty
		{
			get
			{				
				// A mapping lookup, unlike the plain relationship lookup used for Type; it is
				// given only the target table and columns, with no source table name.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassPropertyRevision>(_session, "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}

				/// <summary> 
		/// Gets the Method.
		/// </summary>
		/// <returns>The Method.</returns>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IMethodRevision Method
		{
			get
			{				
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IMethodRevision>(_session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}

				/// <summary> 
		/// Gets the Delegate.
		/// </summary>
		/// <returns>The Delegate.</returns>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual IDelegateRevision Delegate
		{
			get
			{				
				return RevisionQueryService.GetInverseMappingRelationshipRevision<IDelegateRevision>(_session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", this._owner, this.ContextRevisionPointId);
			}
		}
		#endregion
		#region Derived Revision Navigation methods

					/// <summary>
		/// Gets the Type for the given context revision point id.
		/// </summary>
		public virtual ITypeRevision GetType(long contextRevisionPointId)
		{
			// Same lookup as the Type property, but at the given revision point, leaving
			// ContextRevisionPointId unchanged.
			return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(this._session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._type, contextRevisionPointId);
		}
				/// <summary>
		/// Gets the ClassProperty for the given context revision point id.
		/// </summary>
		public virtual IClassPropertyRevision GetClassProperty(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassPropertyRevision>(_session, "IClassPropertyRevision", "IClassPropertyId", "IClassPropertyRevisionPointId", this._owner, contextRevisionPointId);
		}
				/// <summary>
		/// Gets the Method for the given context revision point id.
		/// </summary>
		public virtual IMethodRevision GetMethod(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IMethodRevision>(_session, "IMethodRevision", "IMethodId", "IMethodRevisionPointId", this._owner, contextRevisionPointId);
		}
				/// <summary>
		/// Gets the Delegate for the given context revision point id.
		/// </summary>
		public virtual IDelegateRevision GetDelegate(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<IDelegateRevision>(_session, "IDelegateRevision", "IDelegateId", "IDelegateRevisionPointId", this._owner, contextRevisionPointId);
		}
		#endregion

		public virtual System.Nullable<long> GetTypeId()
		{
			return this._type;
		}

		/// <summary>
		/// Same lookup as the Type property at ContextRevisionPointId, but it goes through the
		/// given cache.
		/// </summary>
		public virtual ITypeRevision GetType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ITypeRevision>(_session, "IElementRevision", "ITypeRevision", "ITypeId", "ITypeRevisionPointId", this._type, this.ContextRevisionPointId, entityRevisionCache);
		}
	}
}
