/*
 * Builds the relationship entries shown in a diagram node's context dialog when the selected node
 * is a class. It reads the class's associations from both ends, its aggregations as container or
 * part, and its generalisations as super type or sub type. It keeps a relationship only when both
 * the relationship type and the class at the far end have view data registered in the passed
 * ViewDataTypeInformation. Each kept relationship becomes one ShowNodeContextEntryViewData
 * appended to the caller's list. Server and client entries are then added through
 * DomainEntityWrapperContextEntriesBuilder, so classes share that part of the layout with other
 * wrapped entities.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaResources;
using log4net;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramServices
{
	/// <summary>
	/// Holds no state; every method works only on its arguments and appends to the list it is
	/// given.
	/// </summary>
	public class ClassContextEntriesBuilder
	{
		/// <summary>
		/// Entries are appended in this order: second classes, first classes, parts, containers,
		/// super types, sub types, then servers and clients. The list is not cleared, so when the
		/// caller builds entries for several nodes they all end up in one list. A class holding no
		/// relationship of a registered kind still receives whatever the wrapper builder adds.
		/// </summary>
		public void BuildClassEntries(RiaSession session, IClass classEntity, List<ShowNodeContextEntryViewData> entryViewDatas, ViewDataTypeInformation viewDataTypeInformation)
		{
            BuildSecondClassesEntries(session, classEntity, viewDataTypeInformation, entryViewDatas);
            BuildFirstClassesEntries(session, classEntity, viewDataTypeInformation, entryViewDatas);
            BuildPartsEntries(session, classEntity, viewDataTypeInformation, entryViewDatas);
            BuildContainersEntries(session, classEntity, viewDataTypeInformation, entryViewDatas);

            BuildSuperTypesEntries(session, classEntity, viewDataTypeInformation, entryViewDatas);
            BuildSubTypesEntries(session, classEntity, viewDataTypeInformation, entryViewDatas);

            // Unlike the actor builder, servers are added before clients here, so the two sections
            // come out in the other order.
            var builder = new DomainEntityWrapperContextEntriesBuilder();
            builder.BuildServersEntries(classEntity, session, viewDataTypeInformation, entryViewDatas);
            builder.BuildClientsEntries(classEntity, session, viewDataTypeInformation, entryViewDatas);
		}

        /// <summary>
        /// Follows each generalisation in which this class is the super type and lists its
        /// SubClass. For example, if Dog generalises to Animal, building entries for Animal yields
        /// an entry with Animal's id as context, Dog as other element and direction "SubTypes".
        /// </summary>
        private void BuildSubTypesEntries(RiaSession session, IClass entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IGeneralisation relationship in entity.SubTypes)
            {
                // The first filter is on the relationship type. If the caller sent no view data
                // mapped to the generalisation entity type, none of these relationships appear.
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    IClass classEntity = relationship.SubClass;

                    // The second filter is on the far-end class type. It also ensures that the
                    // indexer below finds a view data name for classEntity.
                    if (viewDataTypeInformation.ContainsEntityType(classEntity.GetType()))
                    {
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = relationship.StereoType.Name,
                            RelationshipName = relationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationship),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()],
                            //the other element of the relationship
                            OtherElementStereotypeName = classEntity.StereoType.Name,
                            OtherElementName = classEntity.Name,
                            OtherElementId = EntityService.GetEntityId(session, classEntity),
                            OtherElementViewDataFullName = viewDataTypeInformation[classEntity.GetType()],
                            DirectionName = "SubTypes",
                        };

                        // Each entry pairs the context class with one relationship and its other
                        // end. Two relationships to the same class therefore give two entries.
                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors BuildSubTypesEntries from the other side: it lists SuperClass with direction
        /// "SuperTypes", so building entries for Dog in the same example shows Animal.
        /// </summary>
        private void BuildSuperTypesEntries(RiaSession session, IClass entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IGeneralisation relationship in entity.SuperTypes)
            {
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    IClass classEntity = relationship.SuperClass;

                    if (viewDataTypeInformation.ContainsEntityType(classEntity.GetType()))
                    {
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = relationship.StereoType.Name,
                            RelationshipName = relationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationship),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()],
                            //the other element of the relationship
                            OtherElementStereotypeName = classEntity.StereoType.Name,
                            OtherElementName = classEntity.Name,
                            OtherElementId = EntityService.GetEntityId(session, classEntity),
                            OtherElementViewDataFullName = viewDataTypeInformation[classEntity.GetType()],
                            DirectionName = "SuperTypes",
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the aggregations in which this class is the part. The other element is the
        /// Container, and the direction is "Containers".
        /// </summary>
        private void BuildContainersEntries(RiaSession session, IClass entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IAggregation relationship in entity.Containers)
            {
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    // The far end is read from the relationship rather than the collection item,
                    // because every item in Containers is an aggregation, not a class.
                    IClass classEntity = relationship.Container;

                    if (viewDataTypeInformation.ContainsEntityType(classEntity.GetType()))
                    {
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = relationship.StereoType.Name,
                            RelationshipName = relationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationship),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()],
                            //the other element of the relationship
                            OtherElementStereotypeName = classEntity.StereoType.Name,
                            OtherElementName = classEntity.Name,
                            OtherElementId = EntityService.GetEntityId(session, classEntity),
                            OtherElementViewDataFullName = viewDataTypeInformation[classEntity.GetType()],
                            DirectionName = "Containers",
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of BuildContainersEntries: it lists aggregations in which this class is the
        /// container, and the other element is the Part.
        /// </summary>
        private void BuildPartsEntries(RiaSession session, IClass entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IAggregation relationship in entity.Parts)
            {
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    IClass classEntity = relationship.Part;

                    if (viewDataTypeInformation.ContainsEntityType(classEntity.GetType()))
                    {
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = relationship.StereoType.Name,
                            RelationshipName = relationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationship),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()],
                            //the other element of the relationship
                            OtherElementStereotypeName = classEntity.StereoType.Name,
                            OtherElementName = classEntity.Name,
                            OtherElementId = EntityService.GetEntityId(session, classEntity),
                            OtherElementViewDataFullName = viewDataTypeInformation[classEntity.GetType()],
                            DirectionName = "Parts",
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

        /// <summary>
        /// Lists the associations found in FirstClasses. The other element is the relationship's
        /// FirstClass, and the direction name is "FirstClasses".
        /// </summary>
        private void BuildFirstClassesEntries(RiaSession session, IClass entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
        {
            foreach (IAssociation relationship in entity.FirstClasses)
            {
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    // The other end is read through the FirstClass property, so the entry's far
                    // element is whatever the association records in that role.
                    IClass classEntity = relationship.FirstClass;

                    if (viewDataTypeInformation.ContainsEntityType(classEntity.GetType()))
                    {
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = relationship.StereoType.Name,
                            RelationshipName = relationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationship),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()],
                            //the other element of the relationship
                            OtherElementStereotypeName = classEntity.StereoType.Name,
                            OtherElementName = classEntity.Name,
                            OtherElementId = EntityService.GetEntityId(session, classEntity),
                            OtherElementViewDataFullName = viewDataTypeInformation[classEntity.GetType()],
                            DirectionName = "FirstClasses",
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
        }

		/// <summary>
		/// Runs first in BuildClassEntries. It reads associations from SecondClasses and names
		/// their SecondClass as the other element, with direction "SecondClasses".
		/// </summary>
		private void BuildSecondClassesEntries(RiaSession session, IClass entity, ViewDataTypeInformation viewDataTypeInformation, List<ShowNodeContextEntryViewData> entryViewDatas)
		{
            foreach (IAssociation relationship in entity.SecondClasses)
            {
                if (viewDataTypeInformation.ContainsEntityType(relationship.GetType()))
                {
                    // The other end is read through SecondClass, matching the collection this loop
                    // walks.
                    IClass classEntity = relationship.SecondClass;

                    if (viewDataTypeInformation.ContainsEntityType(classEntity.GetType()))
                    {
                        //main relationship element
                        ShowNodeContextEntryViewData entryViewData = new ShowNodeContextEntryViewData()
                        {
                            ContextElementId = EntityService.GetEntityId(session, entity),
                            RelationshipStereotypeName = relationship.StereoType.Name,
                            RelationshipName = relationship.Name,
                            RelationshipId = EntityService.GetEntityId(session, relationship),
                            RelationshipViewDataFullName = viewDataTypeInformation[relationship.GetType()],
                            //the other element of the relationship
                            OtherElementStereotypeName = classEntity.StereoType.Name,
                            OtherElementName = classEntity.Name,
                            OtherElementId = EntityService.GetEntityId(session, classEntity),
                            OtherElementViewDataFullName = viewDataTypeInformation[classEntity.GetType()],
                            DirectionName = "SecondClasses",
                        };

                        entryViewDatas.Add(entryViewData);
                    }
                }
            }
		}
	}
}
