/*
 * Maps a PersonaNode diagram shape, or a revision of one, to and from the PersonaNodeDialogData
 * used by a dialog, and creates new nodes under a parent. CopyFromEntity copies geometry, the
 * owning diagram's id and a nested PersonaDialogData for the linked Persona. When there is no node
 * yet, it instead prepares an empty nested record against the owner of the parent, which must be a
 * package or pattern. CopyToEntity checks the version, writes geometry back, settles the Persona
 * link and then saves the node, while CopyFromEntityRevision is the read-only counterpart for
 * revisions.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
	using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;

	public class PersonaNodeDialogDataService : EntityAndRevisionViewDataServiceBase<PersonaNodeDialogData, PersonaNode, PersonaNodeRevision>
	{
		protected override void CopyFromEntity(RiaSession session, PersonaNodeDialogData resultViewData, object parentEntity, PersonaNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// Depth passed to the nested Persona record: one less than this level and never
			// negative, so depth 2 gives 1 while depths 1 and 0 both give 0.
			int deeperDepth = Math.Max(0, depth - 1);

			object actualParentEntity = parentEntity;

			if (parentEntity != null)
			{
				// A non-null parent is cast to AbstractDomainEntityWrapper and its instance to
				// IElement; the instance's Owner, not the parent itself, becomes the context for
				// initialising a new Persona below.
				IElement owner = ((IElement)((AbstractDomainEntityWrapper)parentEntity).GetInstance()).Owner;
				IPackage parentPackage = owner as IPackage;
				if (parentPackage != null)
				{
					actualParentEntity = parentPackage;
				}
				else
				{
					Pattern parentPattern = owner as Pattern;
					if (parentPattern != null)
					{
						actualParentEntity = parentPattern;
					}
					else
					{
						throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
					}
				}
			}
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				// Grandchild counts are computed only at depth 1, where the nested Persona query
				// runs at depth 0; at every other depth null is passed on.
				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Persona != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PersonaDialogData>(session, sourceEntity.Persona, deeperDepth, filter, grandChildCounts);
				}

				// The use case diagram takes precedence over the requirements diagram; if neither
				// is set, OwnerEntityId keeps whatever value the view data already had.
				if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
				else if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
				// Returning here keeps an existing node from also going through the initialisation
				// meant for a node not yet created.
				return;
			}
			if (parentEntity != null)
			{
				// With no source entity, the raw parent is the owner, while the nested Persona is
				// initialised against the package or pattern resolved above.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<PersonaDialogData>(session, actualParentEntity, deeperDepth, filter);
		}

		protected override void CopyToEntity(RiaSession session, PersonaNode targetEntity, PersonaNodeDialogData sourceViewData)
		{
			// A view data built from an older version of the node is refused before anything is
			// written, so concurrent edits surface as an EntityVersionConflict.
			if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// The name is always cleared and the stereotype always reset here, so these cannot be
			// set from the dialog.
			targetEntity.Instance.Name = "";
			targetEntity.Instance.StereoType = SessionExtension.GetGlobalStereoTypeByName(session, "PersonaNode");
			targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
			targetEntity.Instance.Width = sourceViewData.Width;
			targetEntity.Instance.X = sourceViewData.X;
			targetEntity.Instance.Y = sourceViewData.Y;
			targetEntity.Instance.Height = sourceViewData.Height;

			// Null unlinks the Persona; a transient Persona is inserted first and the new entity
			// is linked by the returned id; a persisted one is relinked only when its id differs
			// from the current link, and its edits are then written through UpdateViewData.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.Persona = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient)
			{
				EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
				targetEntity.Persona = EntityService.QueryEntity<Persona>(session, entityId);
			}
			else
			{
				if (targetEntity.Persona == null || sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.Persona))
				{
					targetEntity.Persona = EntityService.QueryEntity<Persona>(session, sourceViewData.SemanticElement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}
			// Saved last so the stored node already points at the inserted or relinked Persona.
			session.SaveOrUpdate(targetEntity);
		}

		protected override PersonaNode CreateEntity(RiaSession session, object parentEntity)
		{
			PersonaNode newEntity = null;
			// Order of checks matters: a UseCaseDiagram is attached directly, a requirements
			// diagram is recognised by its full type name string and attached through
			// SetOwnerWrapper, any IElement becomes the Parent, and any other domain wrapper is
			// unwrapped and retried; otherwise null is returned.
			if (parentEntity is UseCaseDiagram parentUseCaseDiagramEntity)
			{
				newEntity = new PersonaNode(session);
				newEntity.UseCaseDiagram = parentUseCaseDiagramEntity;
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				AbstractDomainEntityWrapper parentRequirementsDiagramEntity = (AbstractDomainEntityWrapper)parentEntity;
				newEntity = new PersonaNode(session);
				newEntity.SetOwnerWrapper(parentRequirementsDiagramEntity);
			}
			else if (parentEntity is IElement element)
			{
				newEntity = new PersonaNode(session);
				newEntity.Instance.Parent = element;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}

		/// <summary>
		/// Fills the view data from a revision like the existing-node path of CopyFromEntity, but
		/// sets no owner id and leaves the view data untouched when the revision is null.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, PersonaNodeDialogData resultViewData, object parentEntity, PersonaNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			int deeperDepth = Math.Max(0, depth - 1);
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;

				if (depth == 1)
				{
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = this.GetGrandChildCounts(session, entityId);
				}
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;

				if (sourceEntity.Persona != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<PersonaDialogData>(session, sourceEntity.Persona, deeperDepth, filter, grandChildCounts);
				}
			}
		}
	}
}
