/*
 * Guards and cleans up the deletion of a spec hierarchy node. OnDelete first refuses the delete
 * when the node's parent is neither editable nor being deleted itself. It then walks up the
 * parents to the owning specification. Each spec relation in the relation groups reached through
 * that specification's source and target references is checked with two SQL counts. The relation
 * is removed when its client or server element would no longer be referenced by a remaining
 * hierarchy node.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportServices.Extensions
{
	public class SpecHierarchyDeletedExtension : EntityWrapperExtensionBase<SpecHierarchy>
	{
		public override EntityExtensionType GetExtensionType()
		{
			return EntityExtensionType.OnDelete;
		}

		public override void OnDelete(RiaSession session, SpecHierarchy entity)
		{
			SpecHierarchy parentSpecHierarchy = entity.ParentSpecHierarchy;
			if (parentSpecHierarchy != null && !parentSpecHierarchy.IsEditable && !parentSpecHierarchy.IsEntityDeleted)
			{
				// The message text holds a marker, a key and the parent's name, separated by bars.
				throw new Exception($"_MESSAGE_|ReqIfSupportComponent_Exceptions_SpecHierarchyNotEditable|{parentSpecHierarchy.Name}");
			}
			// A hierarchy with no specification anywhere up its chain has no relation groups to
			// clean, so the method ends here.
			Specification parentSpecification = GetParentSpecification(entity);
			if (parentSpecification == null)
			{
				return;
			}
			foreach (SourceSpecificationReference sourceSpecificationReference in parentSpecification.SourceSpecificationReferences)
			{
				RemoveInvalidRelationGroupRelationships(session, sourceSpecificationReference.RelationGroup, entity);
			}
			foreach (TargetSpecificationReference targetSpecificationReference in parentSpecification.TargetSpecificationReferences)
			{
				RemoveInvalidRelationGroupRelationships(session, targetSpecificationReference.RelationGroup, entity);
			}
		}

		/// <summary>
		/// Returns the nearest specification: the node's own if set, otherwise the result for its
		/// parent, recursing until one is found or the chain ends in null.
		/// </summary>
		private Specification GetParentSpecification(SpecHierarchy entity)
		{
			if (entity == null)
			{
				return null;
			}
			if (entity.Specification != null)
			{
				return entity.Specification;
			}
			return GetParentSpecification(entity.ParentSpecHierarchy);
		}

		private void RemoveInvalidRelationGroupRelationships(RiaSession session, RelationGroup relationgroup, SpecHierarchy deletedSpecHierarchy)
		{
			if (relationgroup == null || deletedSpecHierarchy == null)
			{
				return;
			}
			// Only the first source and first target reference are used; a group missing either
			// side is left untouched.
			SourceSpecificationReference sourceSpecificationReference = relationgroup.SourceSpecificationReference.FirstOrDefault();
			TargetSpecificationReference targetSpecificationReference = relationgroup.TargetSpecificationReference.FirstOrDefault();
			if (sourceSpecificationReference == null || targetSpecificationReference == null)
			{
				return;
			}
			long sourceSpecificationId = sourceSpecificationReference.Specification.Id;
			long targetSpecificationId = targetSpecificationReference.Specification.Id;
			// Iterates over a copy because relation instances are removed inside the loop.
			foreach (SpecRelationReference specRelationReference in relationgroup.SpecRelationReferences.ToList())
			{
				IDomainDependency targetDomainDependency = specRelationReference.TargetDomainDependency;
				if (!IsValidRelationship(session, targetDomainDependency.ClientElement.Id, targetDomainDependency.ServerElement.Id, sourceSpecificationId, targetSpecificationId, deletedSpecHierarchy.Id))
				{
					specRelationReference.Instance.Remove();
				}
			}
		}

		private bool IsValidRelationship(RiaSession session, long clientElementId, long serverElementId, long sourceSpecificationId, long targetSpecificationId, long deletedSpecHierarchyId)
		{
			// Counts spec hierarchy elements that sit below the source specification and reference
			// the client element, skipping any whose owner-id path contains the deleted
			// hierarchy's id. For example, with source 10 and deleted 42, the path ',1,10,55,'
			// counts and ',1,10,42,77,' does not.
			string sourceSql = $"select Count(*) from IElement e join IDomainElement de on de.IDomainElementID = e.IElementID where de.SubtypeName = 'Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy' AND e.HierarchicalOwnerId like '%,{sourceSpecificationId},%' AND e.ReferencedElementID = {clientElementId} AND e.HierarchicalOwnerId not like '%,{deletedSpecHierarchyId},%';";
			string targetSql = $"select Count(*) from IElement e join IDomainElement de on de.IDomainElementID = e.IElementID where de.SubtypeName = 'Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy' AND e.HierarchicalOwnerId like '%,{targetSpecificationId},_%' AND e.ReferencedElementID = {serverElementId} AND e.HierarchicalOwnerId not like '%,{deletedSpecHierarchyId},%';";
			ISession nHibernateSession = session.GetNHibernateSession();
			int sourceCount = (int)nHibernateSession.CreateSQLQuery(sourceSql).UniqueResult();
			int targetCount = (int)nHibernateSession.CreateSQLQuery(targetSql).UniqueResult();
			// A relation stays valid only when both counts are positive; a zero on either side
			// means it has lost an endpoint.
			if (sourceCount > 0)
			{
				return targetCount > 0;
			}
			return false;
		}
	}
}
