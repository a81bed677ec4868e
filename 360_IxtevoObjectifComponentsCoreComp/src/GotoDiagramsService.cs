/*
 * Collects the diagrams on which a model element appears and returns them in a
 * SelectDiagramsDialogData. ExecuteCommand dispatches by operation id to three entry points that
 * differ only in how they obtain the element: the context entity as given, the client element of a
 * depends relationship, or the entity named by a single FindDiagramsInfoViewData. All three end in
 * InternalFindDiagrams. It turns the DiagramTypeInformationViewData inputs into view data
 * services, climbs from each diagram node of the element to its owning diagram, and adds one entry
 * per accessible diagram that a requested service can present.
 */
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class GotoDiagramsService : IModelService
    {
        /// <summary>
        /// Matches operationId by exact, case-sensitive string equality; any other id throws, so a
        /// null result is never returned for an unknown operation.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;
            if (operationId == "FindDiagramsFromSemanticElement")
            {
                result = FindDiagramsFromSemanticElement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "FindDiagramsFromDependencySource")
            {
                result = FindDiagramsFromDependencySource(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "FindDiagrams")
            {
                result = FindDiagrams(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }

        /// <summary>
        /// Accepts either an IDependsRelationship itself or a domain wrapper whose instance is an
        /// IDomainDependency; any other input, including null, leaves dependsRel null and ends in
        /// the exception.
        /// </summary>
        public ViewData FindDiagramsFromDependencySource(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            IDependsRelationship dependsRel = null;
            if (contextEntity is IDependsRelationship)
            {
                dependsRel = (IDependsRelationship)contextEntity;
            }
            else
            {
                if (contextEntity is IDomainEntityWrapper)
                {
                    // The as cast yields null when the wrapped instance is not an
                    // IDomainDependency, which the check below turns into the exception.
                    dependsRel = (((IDomainEntityWrapper)contextEntity).GetInstance()) as IDomainDependency;
                }
            }
            if (dependsRel == null)
            {
                throw new Exception("Context is not a depends relationship.");
            }
            // Diagrams are searched for the relationship's client element, not for the
            // relationship itself.
            return FindDiagramsFromSemanticElement(session, dependsRel.ClientElement, inputViewDatas, filter);
        }

        public ViewData FindDiagramsFromSemanticElement(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context entity is passed on unchanged and resolved to an element inside
            // InternalFindDiagrams.
            return InternalFindDiagrams(session, contextEntity, inputViewDatas);
        }

        public ViewData FindDiagrams(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var findDiagramsInfos = inputViewDatas.OfType<FindDiagramsInfoViewData>();
            // Exactly one FindDiagramsInfoViewData is required; zero, or two and more, throw
            // ArgumentException.
            if (findDiagramsInfos.Count() != 1)
            {
                throw new ArgumentException("InputViewDatas must contain one FindDiagramsInfoViewData.");
            }
            FindDiagramsInfoViewData findDiagramsInfo = findDiagramsInfos.First();
            // The incoming context entity is replaced by the entity looked up from
            // FindDiagramsForEntityId. The whole inputViewDatas is still passed on, so its
            // DiagramTypeInformationViewData items still select the diagram types.
            object newContextEntity = EntityService.QueryEntity(session, findDiagramsInfo.FindDiagramsForEntityId);
            return InternalFindDiagrams(session, newContextEntity, inputViewDatas);
        }

        private ViewData InternalFindDiagrams(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas)
        {
            // With no DiagramTypeInformationViewData among the inputs this list is empty, every
            // diagram is skipped below, and the dialog data comes back with an empty Diagrams
            // collection.
            var diagramViewDataServices = GetEntityViewDataServicesFromViewTypes(session, inputViewDatas.OfType<DiagramTypeInformationViewData>());
            var element = GetIElementOfContextEntity(contextEntity);
            var selectDiagramsDialogData = ViewDataServiceFactory.QueryViewData<SelectDiagramsDialogData>(session, element.GetElementContext(session));
            // Replaces whatever Diagrams collection the query produced, so only the diagrams found
            // below are returned.
            selectDiagramsDialogData.Diagrams = new ViewDataCollection<ResultDiagramViewData>();
            foreach (var diag in element.DiagramElements.OfType<IAbstractDiagramNode>())
            {
                // Nodes whose outermost ancestor is not a diagram give null and are skipped.
                var diagram = GetDiagramFromNode(diag);
                if (diagram != null )
                {
                    var diagramEntityId = EntityService.GetEntityId(session, diagram);
                    // A diagram is kept when access is exactly Read or includes the Write flag,
                    // and only once per entity whatever its version, since several nodes of one
                    // element can sit on the same diagram.
                    if ((diagramEntityId.ElementAccessKind == AccessKind.Read || (diagramEntityId.ElementAccessKind & AccessKind.Write) > 0)
                     && (!selectDiagramsDialogData.Diagrams.Items.Any(r => r.EntityId.EqualsIgnoreVersion(diagramEntityId))))
                    {
                        // The wrapper instance is only used for its runtime type, which is matched
                        // against each service's EntityType.
                        var diagramWrapper = EntityService.GetWrapperInstance(session, diagram.SubtypeName);
                        // FirstOrDefault yields null when no requested diagram type fits this
                        // wrapper, and the diagram is skipped.
                        var diagramViewDataService = diagramViewDataServices.FirstOrDefault(vds => vds.EntityType.IsAssignableFrom(diagramWrapper.GetType()));
                        if (diagramViewDataService == null)
                        {
                            continue;
                        }
                        var resultDiagram = new ResultDiagramViewData()
                                                {
                                                    Name = diagram.Name,
                                                    EntityId = diagramEntityId,
                                                    ViewDataTypeId = diagramViewDataService.ViewDataType.FullName,
                                                    StereoTypeName = diagram.StereoType.Name,
                                                    StereoTypeHierarchy = diagram.StereoType.GetStereoTypeHierarchy(session)
                                                };
                        selectDiagramsDialogData.Diagrams.Add(resultDiagram);
                    }
                }
            }
            return selectDiagramsDialogData;
        }

        /// <summary>
        /// Walks up Parent while the parent is still a diagram node. For example, node N1 inside
        /// group node N2 inside diagram D returns D; if the topmost node's parent is not an
        /// IAbstractDiagram, the result is null.
        /// </summary>
        private IAbstractDiagram GetDiagramFromNode(IAbstractDiagramNode node)
        {
            IAbstractDiagramNode n = node;
            while (n.Parent is IAbstractDiagramNode )
            {
                n = (IAbstractDiagramNode)n.Parent;
            }
            return (n.Parent as IAbstractDiagram);
        }

        private IElement GetIElementOfContextEntity(object contextEntity)
        {
            // A wrapper is unwrapped through GetInstance and cast directly, so a wrapped instance
            // that is not an IElement raises an InvalidCastException rather than the exception
            // below.
            if (contextEntity is AbstractDomainEntityWrapper)
            {
                return (IElement)((AbstractDomainEntityWrapper)contextEntity).GetInstance();
            }
            else if (contextEntity is IElement)
            {
                return (IElement)contextEntity;
            }
            throw new Exception(String.Format("<CoreServices.ShowDiagramService>: Expected EntityType Element or DomainElement. Type is {0}",contextEntity.GetType().Name));
        }

        public List<IEntityViewDataService> GetEntityViewDataServicesFromViewTypes(RiaSession session, IEnumerable<DiagramTypeInformationViewData> viewDatas)
        {
            List<IEntityViewDataService> diagramViewDataServices = new List<IEntityViewDataService>();
            foreach (var diaType in viewDatas)
            {
                // Each DiagramTypeInformationViewData is looked up by its DiagramViewDataId; a
                // result that is null or not an IEntityViewDataService is dropped without error.
                var vds = ViewDataServiceFactory.GetViewDataService(session, diaType.DiagramViewDataId) as IEntityViewDataService;
                if (vds != null)
                {
                    diagramViewDataServices.Add(vds);
                }
            }
            return diagramViewDataServices;
        }
    }
}
