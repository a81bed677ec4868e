/*
 * Turns dependency relationships into ElementLinkViewData that point at the far end of each
 * relationship, for navigation from one model element to another. ExecuteCommand routes an
 * operation id to one of two methods. GetTargetElementOfRelationship handles the single
 * relationship passed as the context entity. GetElementLinks loads one entity per input
 * QueryElementLinkViewData and collects a link for each. Both accept an IDependsRelationship
 * directly, or an IDomainDependency reached through IDomainEntityWrapper.GetInstance, and pass the
 * session through to every lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class LinkHelperService : IModelService
   {
        /// <summary>
        /// The operation id must match one of the two case labels exactly (the comparison is
        /// case-sensitive); any other id throws, so a known operation never yields the initial
        /// null.
        /// </summary>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            switch (operationId)
            {
                case "GetTargetElementOfRelationship":
                    result = GetTargetElementOfRelationship(session, contextEntity, inputViewDatas, filter);
                    break;
                case "GetElementLinks":
                    result = GetElementLinks(session, contextEntity, inputViewDatas, filter);
                    break;
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return result;
        }


        // ################################ Get Target Element of a Relationship ###############################
        public ViewData GetTargetElementOfRelationship(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Starts from the relationship's own default view data; the branches below only
            // overwrite ContextEntityId and Name, so any path that sets neither returns that
            // default unchanged.
            ElementLinkViewData result = ViewDataServiceFactory.QueryViewData<ElementLinkViewData>(session, contextEntity);
            // Only the first input is read, and its EntityId is taken as the end the caller is
            // coming from; further inputs are ignored.
            ViewData queryElementLinkViewData = inputViewDatas.FirstOrDefault();
            if (contextEntity is IDependsRelationship)
            {
                // An empty input sequence throws here, before the end comparison below would
                // dereference null.
                if (queryElementLinkViewData == null)
                {
                    throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                }
                IDependsRelationship dependsRelationship = contextEntity as IDependsRelationship;
                // Example: ServerElement id 7, ClientElement id 9, query id 7 gives a link to
                // element 9. If both ends share an id, this server test wins and the client end is
                // returned.
                if (dependsRelationship.ServerElement.ElementId == queryElementLinkViewData.EntityId.Id)
                {
                    // The end that is returned is tested for being a diagram. A diagram is
                    // reported through its parent, so the link goes to the element that owns it.
                    if (dependsRelationship.ClientElement is IAbstractDiagram)
                    {
                        var target = dependsRelationship.ClientElement as IAbstractDiagram;
                        result.ContextEntityId = EntityService.GetEntityId(session, target.Parent);
                        result.Name = target.Parent.Name;
                    }
                    else
                    {
                        result.ContextEntityId = EntityService.GetEntityId(session, dependsRelationship.ClientElement);
                        result.Name = dependsRelationship.ClientElement.Name;
                    }
                }
                else if (dependsRelationship.ClientElement.ElementId == queryElementLinkViewData.EntityId.Id)
                {
                    if (dependsRelationship.ServerElement is IAbstractDiagram)
                    {
                        var target = dependsRelationship.ServerElement as IAbstractDiagram;
                        result.ContextEntityId = EntityService.GetEntityId(session, target.Parent);
                        result.Name = target.Parent.Name;
                    }
                    else
                    {
                        result.ContextEntityId = EntityService.GetEntityId(session, dependsRelationship.ServerElement);
                        result.Name = dependsRelationship.ServerElement.Name;
                    }
                }
                else
                {
                    // Special handling for artifact relationships.
                    if (contextEntity is ArtifactRelationship)
                    {
                        ArtifactRelationship elementRealization = contextEntity as ArtifactRelationship;
                        // A null context is treated the same as having no forms, so the call ends
                        // in the throw below.
                        var context = session.GetContextOrDefault();
                        if (context != null && elementRealization.StereoType.GetAvailableForms(session, context).Any())
                        {
                            return result;
                        }
                        throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                    }
                    throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                }
            }
            else if (contextEntity is IDomainEntityWrapper)
            {
                // The as-cast yields null when the wrapped instance is not a domain dependency;
                // the whole block is then skipped and the default result is returned.
                IDomainDependency dependency = (contextEntity as IDomainEntityWrapper).GetInstance() as IDomainDependency;
                if (dependency != null)
                {
                    if (queryElementLinkViewData == null)
                    {
                        throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                    }
                    if (dependency.ServerElement.ElementId == queryElementLinkViewData.EntityId.Id)
                    {
                        // In this domain branch a diagram end takes its id from the diagram
                        // itself, while Name still comes from the diagram's parent.
                        if (dependency.ClientElement is IAbstractDiagram)
                        {
                            var target = dependency.ClientElement as IAbstractDiagram;
                            result.ContextEntityId = EntityService.GetEntityId(session, target);
                            result.Name = target.Parent.Name;
                        }
                        else
                        {
                            result.ContextEntityId = EntityService.GetEntityId(session, dependency.ClientElement);
                            result.Name = dependency.ClientElement.Name;
                        }
                    }
                    else if (dependency.ClientElement.ElementId == queryElementLinkViewData.EntityId.Id)
                    {
                        if (dependency.ServerElement is IAbstractDiagram)
                        {
                            var target = dependency.ServerElement as IAbstractDiagram;
                            result.ContextEntityId = EntityService.GetEntityId(session, target);
                            result.Name = target.Parent.Name;
                        }
                        else
                        {
                            result.ContextEntityId = EntityService.GetEntityId(session, dependency.ServerElement);
                            result.Name = dependency.ServerElement.Name;
                        }
                    }
                    else
                    {
                        throw new Exception("_MESSAGE_|Goto_InstanceNotFound");
                    }
                }
            }
            // Also reached when the context entity is neither relationship kind, returning the
            // queried view data as is.
            return result;
        }

        // ################################# Get Links for a Model Element  #######################################
        public ViewData GetElementLinks(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The collection is created up front, so a call with no usable inputs still returns a
            // non-null, empty ElementLinks list.
            ElementLinksViewData result = new ElementLinksViewData();
            result.ElementLinks = new ViewDataCollection<ElementLinkViewData>();
            // Input view data of any other type is skipped silently.
            foreach (var input in inputViewDatas.OfType<QueryElementLinkViewData>())
            {
                // An input with a null EntityId or an invalid ViewDataId is dropped without error.
                if (input.EntityId != null && input.ViewDataId.IsValid)
                {
                    // An id that no longer resolves to an entity is dropped as well, rather than
                    // throwing as the single-relationship method does.
                    object entity = EntityService.QueryEntity(session, input.EntityId);
                    if (entity != null)
                    {
                        ElementLinkViewData output = ViewDataServiceFactory.QueryViewData<ElementLinkViewData>(session, entity);
                        // Without a parent id there is no end to compare against, so the entity's
                        // default view data is added as is.
                        if (input.ParentViewModelEntityId != null)
                        {
                            IDependsRelationship dependsRelationship = entity as IDependsRelationship;
                            if (dependsRelationship != null)
                            {
                                // The same direction test as GetTargetElementOfRelationship, but
                                // the known end is the parent view model's entity instead of an
                                // input view data.
                                if (dependsRelationship.ServerElement.ElementId == input.ParentViewModelEntityId.Id)
                                {
                                    // A diagram end is reported through its parent here, as in the
                                    // single-relationship method.
                                    if (dependsRelationship.ClientElement is IAbstractDiagram)
                                    {
                                        var target = dependsRelationship.ClientElement as IAbstractDiagram;
                                        output.ContextEntityId = EntityService.GetEntityId(session, target.Parent);
                                        output.Name = target.Parent.Name;
                                    }
                                    else
                                    {
                                        output.ContextEntityId = EntityService.GetEntityId(session, dependsRelationship.ClientElement);
                                        output.Name = dependsRelationship.ClientElement.Name;
                                    }
                                }
                                else if (dependsRelationship.ClientElement.ElementId == input.ParentViewModelEntityId.Id)
                                {
                                    if (dependsRelationship.ServerElement is IAbstractDiagram)
                                    {
                                        var target = dependsRelationship.ServerElement as IAbstractDiagram;
                                        output.ContextEntityId = EntityService.GetEntityId(session, target.Parent);
                                        output.Name = target.Parent.Name;
                                    }
                                    else
                                    {
                                        output.ContextEntityId = EntityService.GetEntityId(session, dependsRelationship.ServerElement);
                                        output.Name = dependsRelationship.ServerElement.Name;
                                    }
                                }
                                else
                                {
                                    // continue skips the Add below, so a relationship not attached
                                    // to the parent element is left out of the list entirely
                                    // rather than failing the whole call.
                                    continue;
                                }
                            }
                            else if (entity is IDomainEntityWrapper)
                            {
                                IDomainDependency dependency = (entity as IDomainEntityWrapper).GetInstance() as IDomainDependency;
                                // A wrapper whose instance is not a domain dependency skips the
                                // end checks, and its default view data is still added below.
                                if (dependency != null)
                                {
                                    if (dependency.ServerElement.ElementId == input.ParentViewModelEntityId.Id)
                                    {
                                        if (dependency.ClientElement is IAbstractDiagram)
                                        {
                                            var target = dependency.ClientElement as IAbstractDiagram;
                                            // As in the single-relationship domain branch, the id
                                            // comes from the diagram itself and the Name from its
                                            // parent.
                                            output.ContextEntityId = EntityService.GetEntityId(session, target);
                                            output.Name = target.Parent.Name;
                                        }
                                        else
                                        {
                                            output.ContextEntityId = EntityService.GetEntityId(session, dependency.ClientElement);
                                            output.Name = dependency.ClientElement.Name;
                                        }
                                    }
                                    else if (dependency.ClientElement.ElementId == input.ParentViewModelEntityId.Id)
                                    {
                                        if (dependency.ServerElement is IAbstractDiagram)
                                        {
                                            var target = dependency.ServerElement as IAbstractDiagram;
                                            output.ContextEntityId = EntityService.GetEntityId(session, target);
                                            output.Name = target.Parent.Name;
                                        }
                                        else
                                        {
                                            output.ContextEntityId = EntityService.GetEntityId(session, dependency.ServerElement);
                                            output.Name = dependency.ServerElement.Name;
                                        }
                                    }
                                    else
                                    {
                                        // As above, a domain dependency touching neither end of
                                        // the parent element is omitted.
                                        continue;
                                    }
                                }
                            }
                        }
                        // Outputs keep the order of the qualifying inputs, one per input that was
                        // not dropped.
                        result.ElementLinks.Add(output);
                    }
                }
            }
            return result;
        }
    }
}
