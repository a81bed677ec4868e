/*
 * Creates, adds and removes the items of an enumerable property whose meaning is given by a
 * SubsetsAttribute, for owners that are elements or domain entity wrappers around one. Creating an
 * item reads the attribute's SubTypeName and asks GenericFactoryService for an instance within the
 * session. Adding items first finds the source collection named by the attribute, looking on a
 * property or on a registered wrapper extension method, and then switches on that name to call the
 * owner's matching AddItemTo… method. Removing items turns each one into a ViewData that holds its
 * entity id and passes them to DeleteElementsService. SetOwner does the same name lookup but
 * caches the result per owner type and collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.GenericFactories;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.PropertyProcessors
{
    public class SubsetsAttributeEnumerablePropertyProcessor : IEnumerablePropertyProcessor
    {
        /// <summary>
        /// Passed to the factory, to the entity-id lookup and to the delete service; none of these
        /// calls works without it.
        /// </summary>
        private readonly RiaSession _session;
        /// <summary>
        /// Cache for SetOwner. Keys look like "{owner type full name}_{collectionName}". Null
        /// lookup results are stored as well, so a failed lookup is not tried again for the same
        /// key.
        /// </summary>
        private readonly IDictionary<string, string> _ownerPropertyToSubsetsPropertyMap = new Dictionary<string, string>();

        /// <exclude />
        public SubsetsAttributeEnumerablePropertyProcessor(RiaSession session)
        {
            _session = session;
        }

        /// <exclude />
        public object CreateItemForEnumerableProperty(object propertyOwner, string propertyName, Type propertyType)
        {
            // Works on elements only. A wrapper is swapped for its wrapped instance, and anything
            // that is not an element after that produces no item.
            var ownerAsElement = propertyOwner as IElement;
            var ownerAsDomainEntityWrapper = propertyOwner as IDomainEntityWrapper;
            if (ownerAsDomainEntityWrapper != null)
            {
                //unwrap property owner if it is IDomainEntityWrapper
                ownerAsElement = ownerAsDomainEntityWrapper.GetInstance() as IElement;
            }

            if (ownerAsElement == null)
            {
                return null;
            }

            // The property is looked up on the original owner, so the wrapper's own property comes
            // before the wrapped entity's.
            var propertyInfo = GetPropertyInfo(propertyOwner, propertyName);
            if (propertyInfo == null)
            {
                return null;
            }

            // The sub type comes from the attribute on this property itself, not from the source
            // collection it points to. With no attribute or an empty name, nothing is created.
            var subTypeName = GetSubTypeNameFromSubsetsAttribute(propertyInfo);
            if (string.IsNullOrEmpty(subTypeName))
            {
                return null;
            }

            return GenericFactoryService.CreateInstanceOfType(_session, subTypeName);
        }

        /// <exclude />
        public void AddItemsToEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToAdd)
        {
            // propertyValue is ignored: items go into the source collection the attribute names,
            // not into the property that was asked for.
            var item = GetItemAsElement(propertyOwner);
            if (item == null)
            {
                return;
            }

            // Without a resolvable source collection the add does nothing and reports no error.
            var collectionName = GetSubsetsCollectionName(propertyOwner, propertyName);
            if (string.IsNullOrEmpty(collectionName))
            {
                return;
            }

            AddItemsToSourceCollection(item, collectionName, itemsToAdd);
        }

        /// <exclude />
        internal string GetSubsetsCollectionName(object propertyOwner, string propertyName)
        {
            string sourceCollectionName;
            // If no source-collection name can be derived from the property name, the property
            // name itself is used.
            if (!ArtifactEnumerablePropertyProcessor.TryGetSourceCollectionNameFromPropertyName(propertyName, out sourceCollectionName))
            {
                sourceCollectionName = propertyName;
            }

            // A real property is tried first, then a "Get<Name>" wrapper extension method. Both
            // are MemberInfo, so the attribute lookup that follows works on either.
            MemberInfo contextMemberInfo = GetPropertyInfo(propertyOwner, sourceCollectionName) ??
                                           GetWrapperExtensionMethod(propertyOwner, sourceCollectionName) as
                                               MemberInfo;
            if (contextMemberInfo == null)
            {
                return null;
            }

            // Returns the collection name held in the attribute's PropertyName, or null when the
            // member has no SubsetsAttribute.
            return GetSourceCollectionPropertyNameFromSubsetsAttribute(contextMemberInfo);
        }

        /// <exclude />
        internal IElement GetItemAsElement(object item)
        {
            // The same unwrapping rule as in CreateItemForEnumerableProperty. It returns null for
            // non-elements and for wrappers whose instance is not an element.
            var itemAsElement = item as IElement;
            var itemAsDomainEntityWrapper = item as IDomainEntityWrapper;
            if (itemAsDomainEntityWrapper != null)
            {
                //unwrap the property owner if it is domain entity wrapper
                itemAsElement = itemAsDomainEntityWrapper.GetInstance() as IElement;
            }

            return itemAsElement;
        }

        private PropertyInfo GetPropertyInfo(object propertyOwner, string propertyName)
        {
            object ownerInstance = propertyOwner;

            // The runtime type of the owner is searched first; for a wrapper, that is the
            // wrapper's own type.
            var propertyInfo = ownerInstance.GetType().GetProperty(propertyName);
            if (propertyInfo != null)
            {
                return propertyInfo;
            }

            //try navigate the wrapped instance
            var ownerAsDomainEntityWrapper = propertyOwner as IDomainEntityWrapper;
            if (ownerAsDomainEntityWrapper != null)
            {
                ownerInstance = ownerAsDomainEntityWrapper.GetInstance();
            }

            return ownerInstance.GetType().GetProperty(propertyName);
        }

        private MethodInfo GetWrapperExtensionMethod(object propertyOwner, string propertyName)
        {
            // The search starts at the owner's runtime type and walks upward from there.
            return GetWrapperExtensionMethod(propertyOwner, propertyName, propertyOwner.GetType());
        }

        private MethodInfo GetWrapperExtensionMethod(object propertyOwner, string propertyName, Type contextType)
        {
            if (propertyOwner == null || contextType == null)
            {
                return null;
            }

            // An extension registered for exactly this type ends the search.
            MethodInfo methodInfo = GetWrapperExtensionMethod(contextType, propertyName);
            if (methodInfo != null)
            {
                return methodInfo;
            }

            object instance;
            Type type;

            //for wrappers
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(contextType))
            {
                //for wrappers - method available on base type
                DomainEntityWrapperAttribute wrapperTypeAttribute = DomainEntityWrapperAttribute.GetFromType(contextType);
                if (wrapperTypeAttribute == null)
                {
                    return null;
                }

                type = wrapperTypeAttribute.EntityType;

                //unwrap the value if it is available
                if (!(propertyOwner is IDomainEntityWrapper))
                {
                    return null;
                }

                instance = (propertyOwner as IDomainEntityWrapper).GetInstance();
            }
            else
            {
                //for entities - method available on base type
                type = contextType.BaseType;
                instance = propertyOwner;
            }

            if (type == null)
            {
                return null;
            }

            // Recurses one level up. For example, wrapper W with entity type E checks W, then E,
            // then E's base types up to object.
            return GetWrapperExtensionMethod(instance, propertyName, type);
        }

        private MethodInfo GetWrapperExtensionMethod(Type contextType, string propertyName)
        {
            // FirstOrDefault on key/value pairs returns a default pair with a null Value when no
            // key matches, which is why Value is what gets checked.
            var wrapperExtensionsForType = EntityService.GetKnownEntityWrapperExtensions().FirstOrDefault(kv => kv.Key == contextType.FullName);
            if (wrapperExtensionsForType.Value == null)
            {
                return null;
            }

            foreach (var methodInfo in wrapperExtensionsForType.Value)
            {
                // The name match is exact and case-sensitive, for example "GetOwnedElements". The
                // return type must be generic with one type argument. The first such method wins.
                if (methodInfo.Name.Equals("Get" + propertyName))
                {
                    var propertyType = methodInfo.ReturnType;
                    if (propertyType.IsGenericType && propertyType.GetGenericArguments().Length == 1)
                    {
                        return methodInfo;
                    }
                }
            }

            return null;
        }

        private string GetSourceCollectionPropertyNameFromSubsetsAttribute(MemberInfo memberInfo)
        {
            var subsetsAttribute = Attribute.GetCustomAttribute(memberInfo, typeof(SubsetsAttribute)) as SubsetsAttribute;
            if (subsetsAttribute == null)
            {
                return null;
            }

            return subsetsAttribute.PropertyName;
        }

        private string GetSubTypeNameFromSubsetsAttribute(PropertyInfo propertyInfo)
        {
            var subsetsAttribute = Attribute.GetCustomAttribute(propertyInfo, typeof(SubsetsAttribute)) as SubsetsAttribute;
            if (subsetsAttribute == null)
            {
                return null;
            }

            return subsetsAttribute.SubTypeName;
        }

        /// <exclude />
        internal void SetOwner(object collectionOwner, string collectionName, object childItem)
        {
            // Both owner and child must be elements once unwrapped, otherwise nothing changes.
            var ownerAsElement = GetItemAsElement(collectionOwner);
            if (ownerAsElement == null)
            {
                return;
            }

            var childItemAsElement = GetItemAsElement(childItem);
            if (childItemAsElement == null)
            {
                return;
            }

            // The key uses the owner's runtime type, so a wrapper and its bare entity are cached
            // under different keys.
            string collectionOwnerType = collectionOwner.GetType().FullName;
            string key = $"{collectionOwnerType}_{collectionName}";

            // On a miss the name is resolved and cached, even when it is null. Later calls with
            // the same key skip reflection entirely.
            if (!_ownerPropertyToSubsetsPropertyMap.TryGetValue(key, out var subsetsPropName))
            {
                subsetsPropName = GetSubsetsCollectionName(collectionOwner, collectionName);
                _ownerPropertyToSubsetsPropertyMap.Add(key, subsetsPropName);
            }

            if (string.IsNullOrWhiteSpace(subsetsPropName))
            {
                return;
            }

            var dependsChildItemAsElement = childItemAsElement as IDependsRelationship;
            var diagramChildItemAsElement = childItemAsElement as IDiagramElement;

            // Unlike AddItemsToSourceCollection, ClientElement is set here whether or not it was
            // already set. Clients and DiagramElements are not handled, and any name without a
            // case is ignored.
            switch (subsetsPropName)
            {
                case "OwnedElements":
                case "DomainElements":
                case "Dependencies"://otherwise will lead to: Element of type 'Relationship' not allowed in collection 'OwnedElements' of element 'Environment'.
                    //Dependencies is not in the macro model of OwnerElement, but they have to be set in order to get correct behavior -> get problems with DTO conversion otherwise.
                    //It isn't specified where to clone Dependencies in IProductlineExtensible interface -> yet they need to be set
                    ownerAsElement.AddItemToOwnedElements(childItemAsElement);
                    //if clientElement has not been set before, there might be duplicate dependencies in OwnedElements -> not allowed during RIA Deserialize
                    if (dependsChildItemAsElement != null)
                    {
                        dependsChildItemAsElement.ClientElement = ownerAsElement;
                    }
                    break;
                // A diagram element is added to OwnedElements only if it has no owner yet.
                case "ChildDiagramElements":
                    if (diagramChildItemAsElement != null)
                    {
                        if (diagramChildItemAsElement.Owner == null)
                        {
                            ownerAsElement.AddItemToOwnedElements(childItemAsElement);
                        }
                    }
                    break;
                case "Servers":
                    if (dependsChildItemAsElement != null)
                    {
                        // Here the item's owner becomes the collection owner.
                        // AddItemsToSourceCollection uses the item's ClientElement instead.
                        ownerAsElement.AddItemToServers(dependsChildItemAsElement);
                        if (dependsChildItemAsElement.Owner == null)
                        {
                            dependsChildItemAsElement.Owner = ownerAsElement;
                        }
                    }
                    break;

            }
        }

        private void AddItemsToSourceCollection(IElement collectionOwner, string collectionName, IEnumerable<object> itemsToAdd)
        {
            // An item that is neither an element nor a wrapper of one leaves all three casts null,
            // so every case below skips it.
            foreach (var itemToAdd in itemsToAdd)
            {
                var itemAsElement = itemToAdd as IElement;
                var itemAsDomainEntityWrapper = itemToAdd as IDomainEntityWrapper;
                if (itemAsDomainEntityWrapper != null)
                {
                    //unwrap the item if it is domain entity wrapper
                    itemAsElement = itemAsDomainEntityWrapper.GetInstance() as IElement;
                }

                var itemAsDependsElement = itemAsElement as IDependsRelationship;
                var diagramElement = itemAsElement as IDiagramElement;

                // Switches on the name taken from the attribute, not on the property name. A name
                // without a case adds nothing.
                switch (collectionName)
                {
                    case "OwnedElements":
                    case "DomainElements":
                    case "Dependencies"://otherwise will lead to: Element of type 'Relationship' not allowed in collection 'OwnedElements' of element 'Environment'.
                        //Dependencies is not in the macro model of OwnerElement, but they have to be set in order to get correct behavior -> get problems with DTO conversion otherwise.
                        //It isn't specified where to clone Dependencies in IProductlineExtensible interface -> yet they need to be set
                        if (itemAsElement != null)
                        {
                            collectionOwner.AddItemToOwnedElements(itemAsElement);
                            //if clientElement has not been set before, there might be duplicate dependencies in OwnedElements -> not allowed during RIA Deserialize
                            if (itemAsDependsElement != null && itemAsDependsElement.ClientElement == null)
                            {
                                itemAsDependsElement.ClientElement = collectionOwner;
                            }
                        }

                        break;
                    case "Clients":
                        if (itemAsDependsElement != null)
                        {
                            // Only dependency relationships can be clients; other items are
                            // skipped.
                            collectionOwner.AddItemToClients(itemAsDependsElement);
                        }
                        break;
                    case "Servers":
                        if (itemAsDependsElement != null)
                        {
                            collectionOwner.AddItemToServers(itemAsDependsElement);
                            if (itemAsDependsElement.Owner == null)
                            {
                                // The owner is copied from the item's own ClientElement and stays
                                // null if that is unset.
                                itemAsDependsElement.Owner = itemAsDependsElement.ClientElement;
                            }
                        }
                        break;
                    case "DiagramElements":
                        if (diagramElement != null)
                        {
                            collectionOwner.AddItemToDiagramElements(diagramElement);
                        }
                        break;
                    case "ChildDiagramElements":
                        // Child diagram elements go into OwnedElements, not DiagramElements.
                        if (diagramElement != null)
                        {
                            collectionOwner.AddItemToOwnedElements(itemAsElement);
                        }
                        break;
                }
            }
        }

        /// <exclude />
        public void RemoveItemsFromEnumerableProperty(object propertyOwner, string propertyName, IEnumerable<object> propertyValue, IEnumerable<object> itemsToRemove)
        {
            // The items are materialised once, so the Any check and the projection below do not
            // enumerate the source twice.
            itemsToRemove = itemsToRemove.ToList();

            // propertyName is only checked for being non-empty. It plays no other part in the
            // removal.
            if (propertyOwner == null || string.IsNullOrEmpty(propertyName) || !itemsToRemove.Any())
            {
                return;
            }

            // Select is lazy, so entity ids are looked up only while DeleteElements enumerates the
            // sequence.
            var viewData = itemsToRemove.Select(CreateViewDataFromObject);

            new DeleteElementsService().DeleteElements(_session, propertyOwner, viewData, null);
        }

        private ViewData CreateViewDataFromObject(object obj)
        {
            // The ViewData carries only the entity id resolved in this session, which is all the
            // delete service is given for each item.
            return new ViewData { EntityId = EntityService.GetEntityId(_session, obj) };
        }
    }
}
