/*
 * Builds the context-menu entries that let a diagram show the relationships and neighbouring
 * elements of one use case. BuildUseCaseEntries walks seven relationship collections of the use
 * case in a fixed order, then passes the same list to a DomainEntityWrapperContextEntriesBuilder
 * for client and server entries. Each private builder keeps a relationship only when the runtime
 * type of the relationship and the runtime type of the element at its other end are both
 * registered in the ViewDataTypeInformation. For each kept relationship it appends one
 * ShowNodeContextEntryViewData. Entries are only ever added, so they accumulate after anything the
 * caller's list already holds.
 */
using System.Collections.Generic;

using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;


namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
    /// <summary>
    /// Manages the contextmenu build for <see cref="IUseCase"/> to see non wrapped <see cref="IUseCase"/>
    /// relationships and elements.
    /// </summary>
    public class UseCaseContextEntriesBuilder
    {
        /// <summary>
        /// Builds the ShowNodeContextEntryViewDatas for not wrapped viewdata types
        /// by using the parameters.
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="useCase">The usecase to open the contextmenu builder for.</param>
        /// <param name="entryViewDatas">The collection of ShowNodeContextEntryViewDatas.</param>
        /// <param name="viewDataTypeInformation">The entity types and their viewdata type names.</param>
        public void BuildUseCaseEntries(
            RiaSession session,
            IUseCase useCase,
            List<ShowNodeContextEntryViewData> entryViewDatas,
            ViewDataTypeInformation viewDataTypeInformation)
        {
            // Entries are appended in call order: extending, extended, specializations,
            // generalizations, including, included, communicates, then clients and servers. This
            // differs from the order the private methods are declared in, so reordering these
            // calls changes the order of entries in the list.
            BuildExtendingRelationshipsEntries(session, useCase, viewDataTypeInformation, entryViewDatas);
            BuildExtendedRelationshipsEntries(session, useCase, viewDataTypeInformation, entryViewDatas);
            BuildSpecializationEntries(session, useCase, viewDataTypeInformation, entryViewDatas);
            BuildGeneralizationEntries(session, useCase, viewDataTypeInformation, entryViewDatas);
            BuildIncludingRelationshipsEntries(session, useCase, viewDataTypeInformation, entryViewDatas);
            BuildIncludedRelationshipsEntries(session, useCase, viewDataTypeInformation, entryViewDatas);
            BuildCommunicatesRelationshipsEntries(session, useCase, viewDataTypeInformation, entryViewDatas);

            // A new wrapper builder is created on every call. It receives the same session, type
            // information and list, but its methods take the use case first and the session
            // second.
            var builder = new DomainEntityWrapperContextEntriesBuilder();
            builder.BuildClientsEntries(useCase, session, viewDataTypeInformation, entryViewDatas);
            builder.BuildServersEntries(useCase, session, viewDataTypeInformation, entryViewDatas);
        }

        /// <summary>
        /// For each relationship in ExtendingRelationships, treats the relationship's
        /// ExtendingUseCase as the other element of the entry.
        /// </summary>
        private void BuildExtendingRelationshipsEntries(RiaSession session, IUseCase useCase, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            // The typed loop variable makes C# cast each element to IExtendsRelationship, so an
            // element that does not implement it would throw InvalidCastException.
            foreach (IExtendsRelationship extendingRelationship in useCase.ExtendingRelationships)
            {
                // ContainsEntityType compares types with ==, so a subclass of a registered type
                // does not match. For example, if only a base relationship class is registered and
                // GetType() returns a derived class, the relationship is skipped.
                if (viewDataTypeInformation.ContainsEntityType(extendingRelationship.GetType()))
                {
                    var extendingUseCase = extendingRelationship.ExtendingUseCase;
                    // Both checks must pass before the indexer is used. The indexer calls First,
                    // which throws InvalidOperationException for an unregistered type. If the
                    // relationship type is registered but the extending use case's type is not, no
                    // entry is added.
                    if (viewDataTypeInformation.ContainsEntityType(extendingUseCase.GetType()))
                    {

                        // DirectionName is set to the name of the collection that was iterated.
                        // ContextElementId always identifies the use case the menu was opened for,
                        // and the Other fields describe the element at the far end.
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = extendingRelationship.StereoType.Name,
                                RelationshipName = extendingRelationship.Name,
                                RelationshipId = EntityService.GetEntityId(session, extendingRelationship),
                                RelationshipViewDataFullName = viewDataTypeInformation[extendingRelationship.GetType()],
                                OtherElementStereotypeName = extendingUseCase.StereoType.Name,
                                OtherElementName = extendingUseCase.Name,
                                OtherElementId = EntityService.GetEntityId(session, extendingUseCase),
                                OtherElementViewDataFullName = viewDataTypeInformation[extendingUseCase.GetType()],
                                DirectionName = "ExtendingRelationships"
                            };
                        // No check for duplicates is made, so calling the builder twice with the
                        // same list adds every entry twice.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the extending builder but reads ExtendedRelationships and takes each
        /// relationship's ExtendedUseCase as the other element.
        /// </summary>
        private void BuildExtendedRelationshipsEntries(RiaSession session, IUseCase useCase, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IExtendsRelationship extendedRelationship in useCase.ExtendedRelationships)
            {
                // This filter uses the same exact-type rule, so an unregistered relationship type
                // hides the relationship even when the use case at its other end is registered.
                if (viewDataTypeInformation.ContainsEntityType(extendedRelationship.GetType()))
                {
                    var extendedUseCase = extendedRelationship.ExtendedUseCase;
                    // This guard keeps the later viewDataTypeInformation lookup for
                    // extendedUseCase from throwing.
                    if (viewDataTypeInformation.ContainsEntityType(extendedUseCase.GetType()))
                    {

                        // These values match the extending entry except that the relationship and
                        // far end come from the extended direction, and DirectionName is
                        // "ExtendedRelationships".
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = extendedRelationship.StereoType.Name,
                                RelationshipName = extendedRelationship.Name,
                                RelationshipId = EntityService.GetEntityId(session, extendedRelationship),
                                RelationshipViewDataFullName = viewDataTypeInformation[extendedRelationship.GetType()],
                                OtherElementStereotypeName = extendedUseCase.StereoType.Name,
                                OtherElementName = extendedUseCase.Name,
                                OtherElementId = EntityService.GetEntityId(session, extendedUseCase),
                                OtherElementViewDataFullName = viewDataTypeInformation[extendedUseCase.GetType()],
                                DirectionName = "ExtendedRelationships"
                            };
                        // The entry follows any extending entries already added in this call.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Walks IncludingRelationships and pairs each IUsesRelationship with its IncludingUseCase.
        /// </summary>
        private void BuildIncludingRelationshipsEntries(RiaSession session, IUseCase useCase,
            ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            // Each element is cast to IUsesRelationship, the same interface used for the included
            // direction.
            foreach (IUsesRelationship includingRelationship in useCase.IncludingRelationships)
            {
                // This filter uses the relationship's runtime type, not the IUsesRelationship
                // interface type, because only concrete registered types match.
                if (viewDataTypeInformation.ContainsEntityType(includingRelationship.GetType()))
                {
                    var includingUseCase = includingRelationship.IncludingUseCase;
                    // An including use case whose runtime type has no registered view data
                    // produces no entry.
                    if (viewDataTypeInformation.ContainsEntityType(includingUseCase.GetType()))
                    {
                        // Each name field reads StereoType.Name directly from the relationship and
                        // from the including use case.
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = includingRelationship.StereoType.Name,
                                RelationshipName = includingRelationship.Name,
                                RelationshipId = EntityService.GetEntityId(session, includingRelationship),
                                RelationshipViewDataFullName = viewDataTypeInformation[includingRelationship.GetType()],
                                OtherElementStereotypeName = includingUseCase.StereoType.Name,
                                OtherElementName = includingUseCase.Name,
                                OtherElementId = EntityService.GetEntityId(session, includingUseCase),
                                OtherElementViewDataFullName = viewDataTypeInformation[includingUseCase.GetType()],
                                DirectionName = "IncludingRelationships"
                            };
                        // Appended after all extends, specialization and generalization entries.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Walks IncludedRelationships and takes each relationship's IncludedUseCase as the other
        /// element.
        /// </summary>
        private void BuildIncludedRelationshipsEntries(RiaSession session, IUseCase useCase,
            ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IUsesRelationship includedRelationship in useCase.IncludedRelationships)
            {
                if (viewDataTypeInformation.ContainsEntityType(includedRelationship.GetType()))
                {
                    // The far end is read from the opposite property to the one used in the
                    // including builder.
                    var includedUseCase = includedRelationship.IncludedUseCase;
                    // Like the other builders, this guard protects the indexer lookup in the
                    // initializer below.
                    if (viewDataTypeInformation.ContainsEntityType(includedUseCase.GetType()))
                    {
                        // DirectionName "IncludedRelationships" is the only literal that separates
                        // these entries from including ones that join the same pair of use cases.
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = includedRelationship.StereoType.Name,
                                RelationshipName = includedRelationship.Name,
                                RelationshipId = EntityService.GetEntityId(session, includedRelationship),
                                RelationshipViewDataFullName = viewDataTypeInformation[includedRelationship.GetType()],
                                OtherElementStereotypeName = includedUseCase.StereoType.Name,
                                OtherElementName = includedUseCase.Name,
                                OtherElementId = EntityService.GetEntityId(session, includedUseCase),
                                OtherElementViewDataFullName = viewDataTypeInformation[includedUseCase.GetType()],
                                DirectionName = "IncludedRelationships"
                            };
                        // Appended after including entries.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Walks CommunicatesRelationships, where the other element is an actor rather than a use
        /// case.
        /// </summary>
        private void BuildCommunicatesRelationshipsEntries(RiaSession session, IUseCase useCase,
            ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (ICommunicatesRelationship communicatesRelationship in useCase.CommunicatesRelationships)
            {
                if (viewDataTypeInformation.ContainsEntityType(communicatesRelationship.GetType()))
                {
                    // The actor's runtime type must be registered separately from the use case
                    // types for the entry to appear.
                    var actor = communicatesRelationship.Actor;
                    // An actor type with no registered view data drops the entry even though its
                    // relationship type is registered.
                    if (viewDataTypeInformation.ContainsEntityType(actor.GetType()))
                    {
                        // OtherElement fields describe the actor, and DirectionName is
                        // "CommunicatesRelationships".
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = communicatesRelationship.StereoType.Name,
                                RelationshipName = communicatesRelationship.Name,
                                RelationshipId = EntityService.GetEntityId(session, communicatesRelationship),
                                RelationshipViewDataFullName = viewDataTypeInformation[communicatesRelationship.GetType()],
                                OtherElementStereotypeName = actor.StereoType.Name,
                                OtherElementName = actor.Name,
                                OtherElementId = EntityService.GetEntityId(session, actor),
                                OtherElementViewDataFullName = viewDataTypeInformation[actor.GetType()],
                                DirectionName = "CommunicatesRelationships"
                            };
                        // These are the last entries this class adds itself, before the wrapper
                        // builder's client and server entries.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Walks Specializations and takes each IUseCaseGeneralization's SpecializedUseCase as the
        /// other element.
        /// </summary>
        private void BuildSpecializationEntries(RiaSession session, IUseCase useCase, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IUseCaseGeneralization specialization in useCase.Specializations)
            {
                // The specialization and generalization builders both use IUseCaseGeneralization,
                // so registering that one runtime type enables both directions.
                if (viewDataTypeInformation.ContainsEntityType(specialization.GetType()))
                {
                    var specializedUseCase = specialization.SpecializedUseCase;
                    // A specialized use case with an unregistered runtime type yields no entry.
                    if (viewDataTypeInformation.ContainsEntityType(specializedUseCase.GetType()))
                    {

                        // Each field is read from the specialization and from the specialized use
                        // case, and DirectionName is "Specializations".
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = specialization.StereoType.Name,
                                RelationshipName = specialization.Name,
                                RelationshipId = EntityService.GetEntityId(session, specialization),
                                RelationshipViewDataFullName = viewDataTypeInformation[specialization.GetType()],
                                OtherElementStereotypeName = specializedUseCase.StereoType.Name,
                                OtherElementName = specializedUseCase.Name,
                                OtherElementId = EntityService.GetEntityId(session, specializedUseCase),
                                OtherElementViewDataFullName = viewDataTypeInformation[specializedUseCase.GetType()],
                                DirectionName = "Specializations"
                            };
                        // Appended after the extends entries and before the generalization
                        // entries.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Walks Generalizations and takes each relationship's GeneralizedUseCase as the other
        /// element, the reverse of the specialization builder.
        /// </summary>
        private void BuildGeneralizationEntries(RiaSession session, IUseCase useCase, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IUseCaseGeneralization generalization in useCase.Generalizations)
            {
                // Exact type equality again; derived generalization classes need their own
                // registration.
                if (viewDataTypeInformation.ContainsEntityType(generalization.GetType()))
                {
                    var generalizedUseCase = generalization.GeneralizedUseCase;
                    // This guard keeps the indexer lookup for generalizedUseCase from throwing
                    // InvalidOperationException.
                    if (viewDataTypeInformation.ContainsEntityType(generalizedUseCase.GetType()))
                    {
                        // If a type was registered more than once, the indexer returns the first
                        // view data name added for it.
                        var contextEntry =
                            new ShowNodeContextEntryViewData()
                            {
                                ContextElementId = EntityService.GetEntityId(session, useCase),
                                RelationshipStereotypeName = generalization.StereoType.Name,
                                RelationshipName = generalization.Name,
                                RelationshipId = EntityService.GetEntityId(session, generalization),
                                RelationshipViewDataFullName = viewDataTypeInformation[generalization.GetType()],
                                OtherElementStereotypeName = generalizedUseCase.StereoType.Name,
                                OtherElementName = generalizedUseCase.Name,
                                OtherElementId = EntityService.GetEntityId(session, generalizedUseCase),
                                OtherElementViewDataFullName = viewDataTypeInformation[generalizedUseCase.GetType()],
                                DirectionName = "Generalizations"
                            };
                        // Appended after the specialization entries and before the including
                        // entries.
                        entryViewDatas.Add(contextEntry);
                    }
                }
            }
        }
    }
}
