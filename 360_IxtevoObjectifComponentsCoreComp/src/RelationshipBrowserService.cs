/*
 * Builds a relationship browser view for an entity by gathering the hierarchical owner ids of
 * related elements and turning them into one filter. For each QueryRelationshipInformationItem,
 * QueryRelationshipBrowser reads the named collection by reflection, or through a registered
 * entity wrapper extension method when no property exists. It keeps the elements whose stereotype
 * matches HasStereoType, after optionally following NavigationProperty. A Guid value is resolved
 * instead by an NHibernate criteria query. The collected ids are joined with "|" into a predicate
 * filter, which is used to query the RelationshipBrowserViewData and is also stored on it in
 * serialized form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using NHibernate.Criterion;
using NHibernate.Transform;
using System.Reflection;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
    public class RelationshipBrowserService : IModelService
    {
        public ViewData QueryRelationshipBrowser(RiaSession session, object contextEntity, QueryRelationshipInformationData inputViewData, IEnumerable<Filter> filter)
        {
            // Stays null when the input carries no ContextEntityId, so the caller then receives
            // null.
            RelationshipBrowserViewData result = null;

            if (inputViewData.ContextEntityId != null)
            {
                var l = new List<string>();
                var obj = EntityService.QueryEntity(session, inputViewData.ContextEntityId);

                // An id that no longer resolves to an entity is reported as a multi-user deletion
                // rather than a generic error.
                if (obj == null) { throw new MultiUserException(MultiUserExceptionKind.EntityDeleted); }

                var objectType = obj.GetType();

                foreach (var inputInfo in inputViewData.QueryRelationshipInformationItems.Items)
                {
                    // GetProperty finds only public properties; when none matches, the name is
                    // tried as an entity wrapper extension method, which throws if it is absent.
                    var innerProp = objectType.GetProperty(inputInfo.ContextCollection);
                    object propValue;
                    if (innerProp != null)
                    {
                        propValue = innerProp.GetValue(obj, null);
                    }
                    else
                    {
                        propValue = TryGetValueOnExtensionMethod(session, obj, inputInfo.ContextCollection);
                    }

                    // A null property value matches none of the branches below and simply adds no
                    // ids for this item.
                    if (propValue is IEnumerable<IElement>)
                    {
                        foreach (IElement elem in propValue as IEnumerable<IElement>)
                        {
                            // With no navigation property, the element itself is tested against
                            // the stereotype; otherwise the named property is followed first and
                            // the element reached there is tested.
                            if (string.IsNullOrEmpty(inputInfo.NavigationProperty))
                            {
                                string id = GetHierarchicalId(elem, inputInfo.HasStereoType);
                                if (id != null)
                                {
                                    l.Add(id);
                                }
                            }
                            else
                            {
                                var id = GetHierarchicalId(elem, inputInfo.NavigationProperty, inputInfo.HasStereoType);
                                if (id != null)
                                {
                                    l.Add(id);
                                }
                            }
                        }
                    }
                    else if (propValue is IEnumerable<IDomainEntityWrapper>)
                    {
                        foreach (IDomainEntityWrapper elem in propValue as IEnumerable<IDomainEntityWrapper>)
                        {
                            // Same handling as for plain elements; GetHierarchicalId unwraps the
                            // wrapper before testing its stereotype.
                            if (string.IsNullOrEmpty(inputInfo.NavigationProperty))
                            {
                                string id = GetHierarchicalId(elem, inputInfo.HasStereoType);
                                if (id != null)
                                {
                                    l.Add(id);
                                }
                            }
                            else
                            {
                                var id = GetHierarchicalId(elem, inputInfo.NavigationProperty, inputInfo.HasStereoType);
                                if (id != null)
                                {
                                    l.Add(id);
                                }
                            }
                        }
                    }
                    //Special hack for resolving owner stereotype from contextrelationships.supplier
                    else if (propValue is Guid)
                    {
                        // Finds the other elements whose NavigationProperty column equals the Guid
                        // and whose HierarchicalOwnerId starts with the context's. For example, a
                        // context prefix "P1" becomes the pattern "P1%". The context element
                        // itself is excluded, and DistinctRootEntityResultTransformer removes
                        // repeated roots. Here only an exact stereotype name match is kept; the
                        // super stereotype is not considered.
                        var context = session.GetContext();
                        var criteria = session.GetNHibernateSession().CreateCriteria<IElement>();
                        criteria.Add(Restrictions.Not(Restrictions.Eq("Id", ((IElement)obj).Id)));
                        criteria.Add(Restrictions.Eq(inputInfo.NavigationProperty, propValue));
                        criteria.Add(Restrictions.Like("HierarchicalOwnerId", context.HierarchicalOwnerId + "%"));
                        
                        var result2 = criteria.SetResultTransformer(new DistinctRootEntityResultTransformer()).List<IElement>();
                        l.AddRange(result2.Where(elem => elem.StereoType.Name == inputInfo.HasStereoType)
                            .Select(elem => elem.HierarchicalOwnerId));
                    }
                    else if (propValue != null)
                    {
                        // Any other non-null value type is rejected instead of being ignored.
                        throw new Exception(string.Format("Unknown context collection type: {0}",propValue.GetType().FullName));
                    }
                }

                // Name is read by reflection, and a null name becomes an empty string for the view
                // data.
                var contextEntityName = (string)(obj.GetType().GetProperty("Name").GetValue(obj, null)) ?? String.Empty;
                // Ids are joined in collection order without removing duplicates, so ["A1", "B2",
                // "A1"] gives "A1|B2|A1".
                var queryString = String.Join("|",l);
                if (String.IsNullOrEmpty(queryString))
                {
                    // No matching ids means no filter and no query; the caller gets a view data
                    // that carries only the context id and name.
                    return new RelationshipBrowserViewData() { ContextEntityId = inputViewData.ContextEntityId, ContextEntityName = contextEntityName };
                }

                // When using filters with query forms, the client uses the filter
                // when evaluating the UserInputDependency in the query itself.
                // The filter is provided in the ViewData from the server.
                // We do however need to create a filter and assign it in the
                // ViewData created by the server only to be used client side.
                var filterX = new Filter() { ContextType = typeof(IElement).FullName, CollectionName = "*", Condition = new PredicateCondition() { PredicateType = "ElementContainsAnyHierarchicalIdInHierarchy", Param = queryString } };
                result = ViewDataServiceFactory.QueryViewData<RelationshipBrowserViewData>(session, session.GetProject(), Int32.MaxValue, new []{filterX});
                // The filter is stored as its XML form so that the client can apply it, as the
                // comment above describes.
                result.Filter = new List<string>() { filterX.ToXml() };


                result.ContextEntityId = inputViewData.ContextEntityId;
                result.ContextEntityName = contextEntityName;
            }
            return result;
        }

        /// <summary>
        /// A match is the element's own stereotype name or its immediate super stereotype's name,
        /// one level only. A null entity, a non-element, or a mismatch returns null, and the caller
        /// then skips that element.
        /// </summary>
        private string GetHierarchicalId(object entity, string stereoType)
        {
            IElement elem = null;
            if (entity is IDomainEntityWrapper)
            {
                elem = ((IDomainEntityWrapper)entity).GetInstance() as IElement;
            }
            else if (entity is IElement)
            {
                elem = ((IElement)entity);
            }
            if (elem != null)
            {
                if (elem.StereoType.Name == stereoType || (elem.StereoType.SuperStereotype != null && elem.StereoType.SuperStereotype.Name == stereoType))
                {
                    return elem.HierarchicalOwnerId;
                }
            }
            return null;
        }

        private string GetHierarchicalId(object entity, string navigationProperty, string stereoType)
        {
            // The navigation property is read from the wrapper or element object as given; if it
            // returns null, the overload above returns null and nothing is added.
            var propInfo = entity.GetType().GetProperty(navigationProperty);
            if (propInfo != null)
            {
                var entityToNavigateTo = propInfo.GetValue(entity, null);
                return GetHierarchicalId(entityToNavigateTo, stereoType);
            }
            // A navigation property name that does not exist on the object is treated as a
            // configuration error and throws.
            throw new ArgumentException(String.Format("Unable to navigate from {0} to {1}", entity.GetType().FullName, navigationProperty));
        }

        private object TryGetValueOnExtensionMethod(RiaSession session, object contextObject, string propertyName)
        {
            // Extension methods are looked up by the context object's full type name, and the
            // first method whose name equals the requested collection name is used.
            var idic = EntityService.GetKnownEntityWrapperExtensions();
            if (idic == null)
            {
                throw new Exception("No known entitywrapper extensions");
            }
            var fd = contextObject.GetType().FullName;
            if (!idic.ContainsKey(fd))
            {
                throw new Exception("No entitywrapper extension for context");
            }
            var methodInfo = idic[fd].FirstOrDefault(mi => mi.Name == propertyName);
            if (methodInfo == null)
            {
                throw new Exception("Collection not found: " + propertyName);
            }
            // The method receives the context object and the session as its two arguments, and its
            // return value is handled by the same type checks as a property value.
            var result = methodInfo.Invoke(contextObject, new Object[] { contextObject, session });
            return result;

        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result = null;

            if (operationId == "QueryRelationshipBrowser")
            {
                // Only the first input view data is passed on, and the cast requires it to be a
                // QueryRelationshipInformationData; any other type throws InvalidCastException.
                result = this.QueryRelationshipBrowser(session, contextEntity, (QueryRelationshipInformationData)inputViewDatas.FirstOrDefault(), filter);
            }
            else
            {
                throw new Exception(String.Format("Unknown operation id: {0}", operationId));
            }
            return result;
        }
    }
}
