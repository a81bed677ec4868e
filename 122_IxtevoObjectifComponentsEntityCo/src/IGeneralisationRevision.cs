/*
 * Holds one stored revision of a generalisation between two classes, with its access type, the
 * Virtual value, an implements flag and an RTF note, all read-only here. The superclass is kept as
 * its own raw id, while the subclass is resolved from the inherited owner id. Both are looked up
 * lazily through RevisionQueryService against the inherited session. The lookup runs at
 * ContextRevisionPointId unless a revision point or a cache is supplied.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// RevisionStub fuer Entitaet "IGeneralisation" der Content Domain 
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof (IGeneralisation))]
	public class IGeneralisationRevision : IElementRevision
	{
		private long _iGeneralisationRevisionPointId;

		private long _iGeneralisationId;

		private AccessRight _accessType;

		private long _virtual;

		private bool _isImplementsRelationship;
		public virtual long IGeneralisationRevisionPointId {
			get { return _iGeneralisationRevisionPointId; }
		}
		
		public virtual long IGeneralisationId {
			get { return _iGeneralisationId; }
		}
		
		public virtual AccessRight AccessType {
			get { return _accessType; }
		}
		
		public virtual long Virtual {
			get { return _virtual; }
		}
		
		public virtual bool IsImplementsRelationship {
			get { return _isImplementsRelationship; }
		}

		/// <summary>
		/// Id of the superclass entity; GetSuperClassId hands it out without a query, and the
		/// SuperClass lookups resolve it into a class revision.
		/// </summary>
		protected long _superClass;

		public virtual IClassRevision SuperClass {
			get { return RevisionQueryService.GetInverseRelationshipRevision<IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", _superClass, ContextRevisionPointId); }
		}

		/// <summary>
		/// Resolves the same inherited _owner id that the base class holds, so the subclass of a
		/// generalisation is its owner.
		/// </summary>
		[Subsets(typeof (IElementRevision), "Owner")]
		public virtual IClassRevision SubClass {
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, ContextRevisionPointId); }
		}

		private string _note;

		/// <summary>
		/// The attribute tags the text as RTF for code that reads the attribute; the getter returns
		/// the stored text unchanged.
		/// </summary>
		[LargeTextFormatAttribute("RTF")]
		public virtual string Note {
			get { return _note; }
		}
		/// <summary>
		/// Resolves against the given revision point instead of ContextRevisionPointId and leaves
		/// the stored context unchanged.
		/// </summary>
		public virtual IClassRevision GetSuperClass(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", _superClass, contextRevisionPointId);
        }
		public virtual IClassRevision GetSubClass(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseMappingRelationshipRevision<IClassRevision>(_session, "IClassRevision", "IClassId", "IClassRevisionPointId", _owner, contextRevisionPointId);
        }
		public virtual long? GetSuperClassId()
		{ return _superClass; }

		public virtual IClassRevision GetSuperClass(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IClassRevision>(_session, "IElementRevision", "IClassRevision", "IClassId", "IClassRevisionPointId", _superClass, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
