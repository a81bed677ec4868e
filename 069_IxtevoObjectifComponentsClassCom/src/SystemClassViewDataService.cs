/*
 * Maps class entities to SystemClassViewData and back, creates new class entities under a parent,
 * and supplies classes as extra children of package and pattern views. Reading copies scalar
 * fields and eight child collections, where each collection is either loaded now or replaced by a
 * known count, depending on depth and the precomputed child counts. Writing first compares the
 * entity version with the view data and then applies only the element position before saving.
 * Creation picks how to attach the new class from the runtime type of the parent, and unwraps
 * wrapper parents recursively.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices {
    public class SystemClassViewDataService : EntityViewDataServiceBase<SystemClassViewData, IClass> {
        /// <summary>
        /// Fills resultViewData from sourceEntity, or only the language and owner when sourceEntity
        /// is null; depth and childCounts decide whether each child list is loaded or only counted.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            SystemClassViewData resultViewData,
            object parentEntity,
            IClass sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter,
            ChildCounts childCounts) {
            // <COPYFROMENTITYSTART />
            IEnumerable<IClass> embeddedClasses = new List<IClass>();
            long? embeddedClassesChildCount = null;
            if (sourceEntity != null)
            {
                // Items are fetched whenever depth is positive or no precomputed count exists for
                // this key, so the fetch is skipped only at depth 0 with a known count. For
                // example, depth 0 with a count of 5 leaves the list empty and the count 5, while
                // depth 0 with no count loads the filtered items and leaves the count null.
                if (depth > 0 || !childCounts.GetChildCount("EmbeddedClasses").HasValue)
                {
                    embeddedClasses = GetItems(session, sourceEntity.EmbeddedClasses, "EmbeddedClasses", filter);
                }
                else
                {
                    // The count is kept only on this path, so a non-null count later means the
                    // list was not loaded.
                    embeddedClassesChildCount = childCounts.GetChildCount("EmbeddedClasses");
                }
            }
            // The blocks that follow repeat the same fetch-or-count rule for the other seven
            // collections, each under its own childCounts key; with a null sourceEntity every list
            // stays empty and every count stays null.
            IEnumerable<IAttribute> attributes = new List<IAttribute>();
            long? attributesChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("Attributes").HasValue)
                {
                    attributes = GetItems(session, sourceEntity.Attributes, "Attributes", filter);
                }
                else
                {
                    attributesChildCount = childCounts.GetChildCount("Attributes");
                }
            }
            IEnumerable<IClassProperty> classProperties = new List<IClassProperty>();
            long? classPropertiesChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("ClassProperties").HasValue)
                {
                    classProperties = GetItems(session, sourceEntity.ClassProperties, "ClassProperties", filter);
                }
                else
                {
                    classPropertiesChildCount = childCounts.GetChildCount("ClassProperties");
                }
            }
            IEnumerable<IMethod> methods = new List<IMethod>();
            long? methodsChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("Methods").HasValue)
                {
                    methods = GetItems(session, sourceEntity.Methods, "Methods", filter);
                }
                else
                {
                    methodsChildCount = childCounts.GetChildCount("Methods");
                }
            }
            IEnumerable<IClassEvent> classEvents = new List<IClassEvent>();
            long? classEventsChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("ClassEvents").HasValue)
                {
                    classEvents = GetItems(session, sourceEntity.ClassEvents, "ClassEvents", filter);
                }
                else
                {
                    classEventsChildCount = childCounts.GetChildCount("ClassEvents");
                }
            }
            IEnumerable<IDelegate> delegates = new List<IDelegate>();
            long? delegatesChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("Delegates").HasValue)
                {
                    delegates = GetItems(session, sourceEntity.Delegates, "Delegates", filter);
                }
                else
                {
                    delegatesChildCount = childCounts.GetChildCount("Delegates");
                }
            }
            IEnumerable<IEnumeration> embeddedEnumerations = new List<IEnumeration>();
            long? embeddedEnumerationsChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("EmbeddedEnumerations").HasValue)
                {
                    embeddedEnumerations = GetItems(session, sourceEntity.EmbeddedEnumerations, "EmbeddedEnumerations", filter);
                }
                else
                {
                    embeddedEnumerationsChildCount = childCounts.GetChildCount("EmbeddedEnumerations");
                }
            }
            IEnumerable<IUninterpretedTextField> uninterpretedTextFields = new List<IUninterpretedTextField>();
            long? uninterpretedTextFieldsChildCount = null;
            if (sourceEntity != null)
            {
                if (depth > 0 || !childCounts.GetChildCount("UninterpretedTextFields").HasValue)
                {
                    uninterpretedTextFields = GetItems(session, sourceEntity.UninterpretedTextFields, "UninterpretedTextFields", filter);
                }
                else
                {
                    uninterpretedTextFieldsChildCount = childCounts.GetChildCount("UninterpretedTextFields");
                }
            }
            if (sourceEntity != null)
            {
                // The language comes from the entity itself, and a stereotype hierarchy is added
                // only when a stereotype is set.
                resultViewData.AssignedLanguage = sourceEntity.GetAssignedLanguage();
                if (sourceEntity.StereoType!=null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity the language is taken from the parent, which the cast requires to
                // be an IElement; a parent of another type throws InvalidCastException.
                resultViewData.AssignedLanguage = ((IElement)parentEntity).GetAssignedLanguage();
            }

            // Any UNDEFINED result, including one taken from the parent, falls back to MODELING.
            if (resultViewData.AssignedLanguage == LANGUAGE.UNDEFINED) {
                resultViewData.AssignedLanguage = LANGUAGE.MODELING;
            }

            if (sourceEntity != null) 
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched by the entity's id only at depth 1; at every other
                // depth null is passed to the collection builders below.
                if (depth == 1) {
                    EntityId id = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, id);
                }

                resultViewData.TechnicalName = sourceEntity.TechnicalName;

                resultViewData.Name = sourceEntity.Name;

                resultViewData.IsPartial = sourceEntity.IsPartial;

                // The id and position are set only when a position exists; otherwise both keep
                // whatever the view data already held.
                if (sourceEntity.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.ElementPosition);
                    resultViewData.Position = sourceEntity.ElementPosition.Position;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                // At depth 0 each collection is built from the count and the possibly empty list
                // gathered above. At deeper levels the other overload also receives depth, filter
                // and grandchild counts. Counts are only ever kept at depth 0, so the deeper
                // branch loses nothing by not passing them.
                if (depth == 0) {
                    resultViewData.EmbeddedClasses = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemClassViewData>(session, embeddedClassesChildCount, embeddedClasses);

                    resultViewData.Attributes = ViewDataServiceFactory.QueryLazyViewDataCollection<AttributeViewData>(session, attributesChildCount, attributes);

                    resultViewData.ClassProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<ClassPropertyViewData>(session, classPropertiesChildCount, classProperties);

                    resultViewData.Methods = ViewDataServiceFactory.QueryLazyViewDataCollection<MethodViewData>(session, methodsChildCount, methods);

                    resultViewData.ClassEvents = ViewDataServiceFactory.QueryLazyViewDataCollection<ClassEventViewData>(session, classEventsChildCount, classEvents);

                    resultViewData.Delegates = ViewDataServiceFactory.QueryLazyViewDataCollection<DelegateViewData>(session, delegatesChildCount, delegates);

                    resultViewData.EmbeddedEnumerations = ViewDataServiceFactory.QueryLazyViewDataCollection<EnumerationViewData>(session, embeddedEnumerationsChildCount, embeddedEnumerations);

                    resultViewData.UninterpretedTextFields = ViewDataServiceFactory.QueryLazyViewDataCollection<ClassUninterpretedTextFieldViewData>(session, uninterpretedTextFieldsChildCount, uninterpretedTextFields);

                } else {
                    resultViewData.EmbeddedClasses = ViewDataServiceFactory.QueryLazyViewDataCollection<SystemClassViewData>(session, embeddedClasses, depth, filter, grandChildCounts);

                    resultViewData.Attributes = ViewDataServiceFactory.QueryLazyViewDataCollection<AttributeViewData>(session, attributes, depth, filter, grandChildCounts);

                    resultViewData.ClassProperties = ViewDataServiceFactory.QueryLazyViewDataCollection<ClassPropertyViewData>(session, classProperties, depth, filter, grandChildCounts);

                    resultViewData.Methods = ViewDataServiceFactory.QueryLazyViewDataCollection<MethodViewData>(session, methods, depth, filter, grandChildCounts);

                    resultViewData.ClassEvents = ViewDataServiceFactory.QueryLazyViewDataCollection<ClassEventViewData>(session, classEvents, depth, filter, grandChildCounts);

                    resultViewData.Delegates = ViewDataServiceFactory.QueryLazyViewDataCollection<DelegateViewData>(session, delegates, depth, filter, grandChildCounts);

                    resultViewData.EmbeddedEnumerations = ViewDataServiceFactory.QueryLazyViewDataCollection<EnumerationViewData>(session, embeddedEnumerations, depth, filter, grandChildCounts);

                    resultViewData.UninterpretedTextFields = ViewDataServiceFactory.QueryLazyViewDataCollection<ClassUninterpretedTextFieldViewData>(session, uninterpretedTextFields, depth, filter, grandChildCounts);

                }

                // The owner id comes from the entity's Owner; without an entity it falls back to
                // the parent, so the view data still names an owner when only the parent is known.
                if (sourceEntity.Owner != null) {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            } else if (parentEntity != null) {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
                // <COPYFROMENTITYEND />
        }

        /// <summary>
        /// Applies client edits to the class, but of the view data's fields only the element
        /// position is written back. The version check comes first so that a conflict throws before
        /// any change is made.
        /// </summary>
        protected override void CopyToEntity(
            RiaSession session,
            IClass targetEntity,
            SystemClassViewData sourceViewData) {
            // Example: an entity at version 7 and view data carrying version 6 throw
            // EntityVersionConflict here, before anything changes.
            long entityVersion = EntityService.GetEntityVersion(targetEntity);
            if (entityVersion != sourceViewData.Version) {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // <COPYTOENTITYSTART />
            EntityId oldPositionId = targetEntity.ElementPosition == null ? null : session.GetEntityId(targetEntity.ElementPosition);
            // Order matters: the version-insensitive comparison runs before ==, so the last two
            // branches see only ids naming the same entity, and == then decides between updating
            // and rejecting.
            if (sourceViewData.ElementPositionId == null) // client has nulled the reference
                targetEntity.ElementPosition = null;
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(oldPositionId)) // client is sending a different object
                targetEntity.ElementPosition = session.QueryEntity<ElementPosition>(sourceViewData.ElementPositionId);
            else if (oldPositionId == sourceViewData.ElementPositionId) { // client is sending the same object
                // The existing position entity is changed in place and saved explicitly here,
                // before the class itself is saved below.
                targetEntity.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.ElementPosition);
            } else // client has sent obsolete data
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            // <COPYTOENTITYEND />
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a new class attached to the parent; a parent that matches no branch, including
        /// null, makes the method return null.
        /// </summary>
        protected override IClass CreateEntity(
            RiaSession session,
            object parentEntity)
        {
            IClass resultEntity = null;
            
            // The checks run in order, so a parent implementing several of these types takes the
            // first matching branch. The package, class and pattern branches set a typed parent
            // link, while the general IElement branch adds the class to the parent's owned
            // elements.
            if (parentEntity is IPackage)
            {
             IPackage pPackage = (IPackage) parentEntity;
             
             resultEntity = new IClass();
             resultEntity.ParentAsPackage = pPackage;
             
      }
            else if (parentEntity is IClass)
            {
             IClass pClass = (IClass) parentEntity;
             
             resultEntity = new IClass();
             resultEntity.ParentAsClass = pClass;
             
      }
            else if (parentEntity is Pattern)
            {
             Pattern pPattern = (Pattern) parentEntity;
             
             resultEntity = new IClass();
             resultEntity.ParentAsPattern = pPattern;
             
      }
            else if (parentEntity is IElement)
            {
                IElement pIElement = (IElement)parentEntity;
                
                resultEntity = new IClass();
                pIElement.AddItemToOwnedElements(resultEntity);
            }
            else if (parentEntity is IDomainEntityWrapper) {
                // Wrappers are unwrapped by recursing on the wrapped instance, so the result
                // follows the same rules, including null for an unmatched type.
                resultEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return resultEntity;
        }
        /// <summary>
        /// Iterator that offers classes as additional children of other view data types; because it
        /// uses yield, nothing is queried until the caller enumerates it. A match needs the parent
        /// view type's full name, the extension point "AdditionalChildren" and the matching entity
        /// type; any other combination yields nothing.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
            RiaSession session,
            Type parentViewDataType,
            string extensionPointName,
            object parentEntity,
            IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
    // <LOADEXTENDINGENTITIESSTART />
    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage) {
        // Each filtered class of the package is paired with SystemClassViewData, so every item
        // carries the view data type to build for it.
        foreach (object entityAdd in GetItems(session, ((IPackage)parentEntity).Classes, "Classes", filter)) {
            yield return new KeyValuePair<object, Type>(entityAdd, typeof(SystemClassViewData));
        }
    }
    // Same as the package case, but for patterns and their PatternClasses list.
    if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern) {
        foreach (object entityAdd in GetItems(session, ((Pattern)parentEntity).PatternClasses, "PatternClasses", filter)) {
            yield return new KeyValuePair<object, Type>(entityAdd, typeof(SystemClassViewData));
        }
    }
    // <LOADEXTENDINGENTITIESEND />
        }
    }
}
