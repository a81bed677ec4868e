/*
 * Builds the relationship entries shown in a diagram node's context dialog when the selected node
 * is an actor. It walks the actor's communicates relationships, its specializations and its
 * generalizations, and adds one ShowNodeContextEntryViewData per relationship whose kind the
 * caller asked for. It then hands the same actor and list to
 * DomainEntityWrapperContextEntriesBuilder for client and server entries. All methods append to
 * the caller's list, so entries from earlier calls stay in it and the dialog lists entries in the
 * order they are added here.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaResources;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
	/// <summary>
	/// Holds no state, so a new instance per call is enough; all inputs and the output list are
	/// passed in.
	/// </summary>
	public class ActorContextEntriesBuilder
	{
		/// <summary>
		/// Entries come out in a fixed order: communicates relationships, then specializations,
		/// then generalizations, then clients, then servers. The passed list is not cleared, and
		/// the caller may share it across several nodes. viewDataTypeInformation maps entity types
		/// to view data full names and decides which relationship kinds appear.
		/// </summary>
		public void BuildActorEntries(RiaSession session, IActor actor, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
		{
			BuildCommunicatesRelationshipsEntries(session, actor, viewDataTypeInformation, entryViewDatas);
			BuildSpecializationEntries(session, actor, viewDataTypeInformation, entryViewDatas);
			BuildGeneralizationEntries(session, actor, viewDataTypeInformation, entryViewDatas);

			// Client and server entries are built by the shared wrapper builder, so their layout
			// stays the same as for classes and plain wrapped entities. The actor asks for clients
			// before servers.
			var builder = new DomainEntityWrapperContextEntriesBuilder();
			builder.BuildClientsEntries(actor, session, viewDataTypeInformation, entryViewDatas);
			builder.BuildServersEntries(actor, session, viewDataTypeInformation, entryViewDatas);
		}

		/// <summary>
		/// Each specialization relationship points at the specialized actor. For example, an actor
		/// A with a specialization whose SpecializedActor is B yields an entry whose context id is
		/// A's id, whose other element is B, and whose direction is "Specializations".
		/// </summary>
		private void BuildSpecializationEntries(RiaSession session, IActor actor, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			foreach (IActorGeneralization relationship in actor.Specializations)
			{
				// A relationship kind with no registered view data is skipped completely. Because
				// of this, the caller chooses which kinds of relationship appear by what it sends
				// in.
				if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
				{
					IActor actorEntity = relationship.SpecializedActor;

					if (viewDataTypeInformation.ContainsEntityType(actor.GetType()))
					{
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        // Ids come from EntityService for the current session, so the dialog can
                        // refer back to the same persisted entities.
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, actor);
                        entryViewData.RelationshipStereotypeName = relationship.StereoType.Name;
                        entryViewData.RelationshipName = relationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                        // The indexer returns the view data full name registered for this entity
                        // type, which the client uses to display the relationship.
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                        //the other element of the relationship
                        entryViewData.OtherElementStereotypeName = actorEntity.StereoType.Name;
                        entryViewData.OtherElementName = actorEntity.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, actorEntity);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[actorEntity.GetType()];
                        // The direction string groups entries in the dialog. The same relationship
                        // type is split into "Specializations" and "Generalizations" only by this
                        // value.
                        entryViewData.DirectionName = "Specializations";

						entryViewDatas.Add(entryViewData);
					}
                }
			}
		}

		/// <summary>
		/// Mirrors BuildSpecializationEntries, but follows GeneralizedActor, so for actor A
		/// inheriting from B the other element is B.
		/// </summary>
		private void BuildGeneralizationEntries(RiaSession session, IActor actor, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			foreach (IActorGeneralization relationship in actor.Generalizations)
			{
				if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
				{
					IActor actorEntity = relationship.GeneralizedActor;

					if (viewDataTypeInformation.ContainsEntityType(actor.GetType()))
					{
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, actor);
                        entryViewData.RelationshipStereotypeName = relationship.StereoType.Name;
                        entryViewData.RelationshipName = relationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                        //the other element of the relationship
                        entryViewData.OtherElementStereotypeName = actorEntity.StereoType.Name;
                        entryViewData.OtherElementName = actorEntity.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, actorEntity);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[actorEntity.GetType()];
                        entryViewData.DirectionName = "Generalizations";

						entryViewDatas.Add(entryViewData);
					}
                }
			}
		}

        /// <summary>
        /// Links the actor to use cases. Here the second type check is made on the use case, so a
        /// use case type with no registered view data leaves the relationship out.
        /// </summary>
        private void BuildCommunicatesRelationshipsEntries(RiaSession session, IActor actor, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
		{
			foreach (ICommunicatesRelationship relationship in actor.CommunicatesRelationships)
			{
				if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
				{
					IUseCase useCaseEntity = relationship.UseCase;

					if (viewDataTypeInformation.ContainsEntityType(useCaseEntity.GetType()))
					{
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData();
                        entryViewData.ContextElementId = EntityService.GetEntityId(session, actor);
                        entryViewData.RelationshipStereotypeName = relationship.StereoType.Name;
                        entryViewData.RelationshipName = relationship.Name;
                        entryViewData.RelationshipId = EntityService.GetEntityId(session, relationship);
                        entryViewData.RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()];
                        //the other element of the relationship
                        entryViewData.OtherElementStereotypeName = useCaseEntity.StereoType.Name;
                        entryViewData.OtherElementName = useCaseEntity.Name;
                        entryViewData.OtherElementId = EntityService.GetEntityId(session, useCaseEntity);
                        entryViewData.OtherElementViewDataFullName = viewDataTypeInformation[useCaseEntity.GetType()];
                        // This direction name groups all actor–use case links in the dialog.
                        entryViewData.DirectionName = "UseCaseCommunicatesRelationships";
					
						entryViewDatas.Add(entryViewData);
					}
                }
			}
		}
	}
}
