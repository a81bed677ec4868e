/*
 * Adds the role properties of a ReqIfExchangeReferenceRevision, each following one link of the
 * wrapped revision and returning a typed revision wrapper or null. Specification, RelationGroup
 * and Requirement all read the same ReferencedElement and differ only in the subtype they accept,
 * so at most one of them is non-null for a given element. ReqIfExchange reads Parent instead. A
 * linked element that is not already a domain element revision is fetched through the stored
 * session.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	
	public partial class ReqIfExchangeReferenceRevision
	{
		#region Roles
		/// <summary>
		/// Gets Specification.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecificationRevision")]
        public virtual SpecificationRevision Specification 
        { 
			get
			{
				// If Instance is null or not an IElementRevision, the null-conditional access
				// yields null and the property returns null instead of throwing.
				var parentOrThis = (this.Instance as IElementRevision)?.ReferencedElement;
				if (parentOrThis == null)
				{
					return null;
				}

				// A linked element that already is an IDomainElementRevision is used directly.
				// Otherwise the session query uses its Id and ContextRevisionPointId, so the
				// fetched revision belongs to the same revision point.
				var revision = parentOrThis as IDomainElementRevision ?? this.RiaSession.QueryEntity<IDomainElementRevision>(parentOrThis.Id, parentOrThis.ContextRevisionPointId);
				// The result is wrapped only for the Specification subtype; a query miss or any
				// other subtype gives null.
				return (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification") ? new SpecificationRevision(this.RiaSession, revision) : null;
			}
        }

		/// <summary>
		/// Gets RelationGroup.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.RelationGroupRevision")]
        public virtual RelationGroupRevision RelationGroup 
        { 
			get
			{
				var parentOrThis = (this.Instance as IElementRevision)?.ReferencedElement;
				if (parentOrThis == null)
				{
					return null;
				}

				var revision = parentOrThis as IDomainElementRevision ?? this.RiaSession.QueryEntity<IDomainElementRevision>(parentOrThis.Id, parentOrThis.ContextRevisionPointId);
				// Same lookup as Specification, but only the RelationGroup subtype is accepted.
				return (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup") ? new RelationGroupRevision(this.RiaSession, revision) : null;
			}
        }

		/// <summary>
		/// Gets Requirement.
		/// </summary>
		[Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual IDomainEntityWrapper Requirement 
        { 
			get
			{
				var parentOrThis = (this.Instance as IElementRevision)?.ReferencedElement;
				if (parentOrThis == null)
				{
					return null;
				}

				IDomainElementRevision revision = null;
				if (parentOrThis is IDomainElementRevision cast)
				{
					revision = cast;
				}
				else
				{
					revision = this.RiaSession.QueryEntity<IDomainElementRevision>(parentOrThis.Id, parentOrThis.ContextRevisionPointId);
				}

				// The session builds the wrapper from the revision type name, so the value is
				// typed only as IDomainEntityWrapper. The null-conditional comparison makes a
				// missing revision fall through to null.
				return (revision?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement") ? this.RiaSession.GetWrapperInstance("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision", revision) : null;
			}
        }

		/// <summary>
		/// Gets ReqIfExchange.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.ReqIfExchangeRevision")]
        public virtual ReqIfExchangeRevision ReqIfExchange 
        { 
			get
			{
				// The owner comes from Parent rather than ReferencedElement; a null Instance and a
				// missing parent both return null.
				var parentOrThis = this.Instance?.Parent;
				if (parentOrThis == null)
				{
					return null;
				}

				var revision = parentOrThis as IDomainElementRevision ?? this.RiaSession.QueryEntity<IDomainElementRevision>(parentOrThis.Id, parentOrThis.ContextRevisionPointId);
				return (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.ReqIfExchange") ? new ReqIfExchangeRevision(this.RiaSession, revision) : null;
			}
        }

		#endregion
	}
}
