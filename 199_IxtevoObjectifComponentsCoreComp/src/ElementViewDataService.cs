/*
 * Maps element entities and element revisions to ElementViewData and writes edited view data back
 * onto live elements. Reading an element collects its selectable stereotypes, user properties,
 * owner id and inverse references, which are other elements' properties that point at this element
 * through element-reference property types. Reading a revision offers only the revision's own
 * stereotype and sets no owner id. Writing sets the stereotype and calculated-properties flag,
 * saves the element and its owned property list, and registers work to run at transaction commit.
 * CreateEntity builds a new element under a parent element, unwrapping a domain wrapper first.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UtilsComponent.Constants;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.FormulaPropertyServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices.DataObjects;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementViewDataService
        : EntityAndRevisionViewDataServiceBase<ElementViewData, IElement, IElementRevision>
    {
        /// <summary>
        /// A null sourceEntity means a new element is being prepared, so only default stereotype,
        /// owner from parentEntity, stereotype choices and an empty inverse list are filled in.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ElementViewData resultViewData,
            object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<IStereoType> availableStereoTypes = new List<IStereoType>();
            IEnumerable<object> inverseUserProperties = new List<object>();

            // For a new element this also writes the default StereoTypeId into resultViewData.
            InitStereoTypes(session, entityType, sourceEntity, out availableStereoTypes, resultViewData);
            // Types are compared by FullName. Source files drop binary-file stereotypes and their
            // sub-stereotypes, binary files keep only those, and other types keep the full list.
            // Both filters are lazy and are evaluated when QueryViewDataCollection enumerates
            // them.
            if (entityType.FullName == typeof(SourceFile).FullName)
            {
                availableStereoTypes =
                    availableStereoTypes.Where(st => !st.IsStereotypeOrSubStereotypeOf(STEREOTYPE.BINARY_FILE));
            }
            else if (entityType.FullName == typeof(BinaryFile).FullName)
            {
                availableStereoTypes =
                    from st in availableStereoTypes
                    where st.IsStereotypeOrSubStereotypeOf(STEREOTYPE.BINARY_FILE)
                    select st;
            }

            // Returns an empty list when sourceEntity is null.
            inverseUserProperties = CalculateInverseProperties(session, sourceEntity, filter);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are computed only for the top-level call at depth 1; deeper
                // levels pass null to the property query.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.CalculatedPropertiesEnabled = sourceEntity.CalculatedPropertiesEnabled;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }

                // The caller's filters are applied to the "AllProperties" collection before the
                // properties are converted to view data.
                var allProperties = GetItems(session, sourceEntity.AllProperties, "AllProperties", filter);
                resultViewData.UserProperties = ViewDataServiceFactory.QueryViewDataCollection<UserPropertyViewData>(
                    session, allProperties, depth, filter, grandChildCounts);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // A not-yet-created element reports its intended parent as owner.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            resultViewData.AvailableStereoTypes =
                ViewDataServiceFactory.QueryViewDataCollection<ElementStereoTypeViewData>(session,
                    availableStereoTypes, depth, filter);
            resultViewData.InverseUserProperties =
                ViewDataServiceFactory.QueryViewDataCollection<InverseUserPropertyViewData>(session,
                    inverseUserProperties, depth, filter);
        }

        protected override void CopyToEntity(RiaSession session, IElement targetEntity,
            ElementViewData sourceViewData)
        {
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }

            // Formula properties are reset only when the flag switches from enabled to disabled.
            // The comparison must run before the assignment below, which overwrites the old value.
            if (targetEntity.CalculatedPropertiesEnabled != sourceViewData.CalculatedPropertiesEnabled
                && !sourceViewData.CalculatedPropertiesEnabled)
            {
                // The reset runs just before the transaction commits. Each qualifying call adds
                // another handler that captures this session and entity.
                session.BeforeTransactionCommitEvent += (sender, e) =>
                {
                    FormulaPropertyService.ResetFormulaProperties(session, targetEntity);
                };
            }
            // The stereotype is always replaced by the one looked up from the view data's id.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.CalculatedPropertiesEnabled = sourceViewData.CalculatedPropertiesEnabled;

            // The element is saved before its owned property list is synchronized with the view
            // data's UserProperties.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.AllProperties,
                sourceViewData.UserProperties);
        }

        protected override void AfterCopyToEntity(RiaSession session, IElement targetEntity, ElementViewData sourceViewData)
        {
            // Runs after CopyToEntity and asks CreateRevisionService for an automatic revision of
            // the element when the transaction commits.
            CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity, false, true);
        }

        /// <summary>
        /// Returns a new element added to the parent's owned elements. For a wrapped parent it
        /// recurses on the unwrapped instance, and for any other parent type it returns null.
        /// </summary>
        protected override IElement CreateEntity(RiaSession session, object parentEntity)
        {
            IElement targetEntity = null;

            var element = parentEntity as IElement;
            if (element != null)
            {
                targetEntity = new IElement();
                element.AddItemToOwnedElements(targetEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Example: a wrapper around an element makes the second call take the IElement
                // branch above.
                targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return targetEntity;
        }

        /// <summary>
        /// Builds the stereotype choices for an element type. For a new element it also picks the
        /// default: the global stereotype if it is offered, otherwise the first choice.
        /// </summary>
        private static void InitStereoTypes(RiaSession session, Type entityType, IElement sourceEntity,
            out IEnumerable<IStereoType> availableStereoTypes, ElementViewData viewData)
        {
            var globalStereoType = session.GetGlobalStereoTypeByType(entityType);
            // The last argument tells the query whether the choices are for a new element.
            var allAvailableStereoTypes = EntityQueryService
                .GetAvailableStereoTypes(session, entityType, globalStereoType, sourceEntity == null).ToList();
            if (sourceEntity == null)
            {
                // Example: when no stereotypes are offered, the global one is added, so Contains
                // is true and it becomes the default id.
                if (allAvailableStereoTypes.Count == 0)
                {
                    allAvailableStereoTypes.Add(globalStereoType);
                }
                viewData.StereoTypeId = EntityService.GetEntityId(session,
                    allAvailableStereoTypes.Contains(globalStereoType)
                        ? globalStereoType
                        : allAvailableStereoTypes.First());
            }
            else
            {
                // For an existing element, its current stereotype is appended when absent, so the
                // list always contains the value already set.
                if (allAvailableStereoTypes.FirstOrDefault(s => s.Id == sourceEntity.StereoType.Id) == null)
                {
                    allAvailableStereoTypes.Add(sourceEntity.StereoType);
                }
            }

            availableStereoTypes = allAvailableStereoTypes;
        }

        #region copy from entity revision

        /// <summary>
        /// The revision path lists only the revision's stereotype as a choice, applies no source or
        /// binary file filtering and leaves OwnerEntityId unset.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ElementViewData resultViewData,
            object parentEntity, IElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<IStereoTypeRevision> availableStereoTypes = new List<IStereoTypeRevision>();
            IEnumerable<object> inverseUserProperties = new List<object>();

            if (sourceEntity != null)
            {
                // The stereotype is resolved again through its id, and it is added only when the
                // result is an IStereoTypeRevision.
                var stereoType = EntityService.QueryEntity(session, EntityService.GetEntityId(
                    session, sourceEntity.StereoType)) as IStereoTypeRevision;
                if (stereoType != null)
                {
                    ((List<IStereoTypeRevision>)availableStereoTypes).Add(stereoType);
                }
            }
            // Returns an empty list when sourceEntity is null.
            inverseUserProperties = CalculateInverseProperties(session, sourceEntity, filter);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // As for live elements, grandchild counts are fetched only at depth 1.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.CalculatedPropertiesEnabled = sourceEntity.CalculatedPropertiesEnabled;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                }
                var allProperties = GetItems(session, sourceEntity.AllProperties, "AllProperties", filter);
                resultViewData.UserProperties = ViewDataServiceFactory.QueryViewDataCollection<UserPropertyViewData>(
                    session, allProperties, depth, filter, grandChildCounts);
            }
            resultViewData.AvailableStereoTypes =
                ViewDataServiceFactory.QueryViewDataCollection<ElementStereoTypeViewData>(
                    session, availableStereoTypes, depth, filter);
            resultViewData.InverseUserProperties =
                ViewDataServiceFactory.QueryViewDataCollection<InverseUserPropertyViewData>(
                    session, inverseUserProperties, depth, filter);
        }

        #endregion

        /// <summary>
        /// Produces one InverseUserProperty per element-reference property type of the element's
        /// stereotype in the session context. Each one lists the parents of properties that
        /// reference this element.
        /// </summary>
        private IList<object> CalculateInverseProperties(RiaSession session, IElement sourceEntity,
            IEnumerable<Filter> filter)
        {
            IList<object> inverseElements = new List<object>();
            if (sourceEntity == null) return inverseElements;

            var context = session.GetContextOrDefault();

            // The stereotype's property types for the context are first narrowed by the caller's
            // filters.
            IEnumerable<IPropertyType> contextPropertyTypes = GetItems(session,
                sourceEntity.StereoType.GetContextPropertyTypes(context), "PropertyTypes", filter);

            // The narrowed set goes through the super stereotype's CollectInheritedPropertyTypes.
            // Its result is passed through GetItems with an empty filter array instead of the
            // caller's filters.
            contextPropertyTypes = GetItems(session,
                sourceEntity.StereoType.SuperStereotype.CollectInheritedPropertyTypes(contextPropertyTypes, context),
                "PropertyTypes", new Filter[0]);

            // Only element-reference property types with a PropertyType set produce entries.
            foreach (var pt in contextPropertyTypes.Where(pt =>
                pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pt.PropertyType != null))
            {
                var elementProperties = sourceEntity.GetReferencingPropertiesForInverseReference(pt, session);

                // An entry is added even when no element references this one, giving an empty
                // ReferencingElements list.
                var inverseUserProperty = new InverseUserProperty
                {
                    PropertyType = pt,
                    ReferencingElements = elementProperties.Select(p =>
                    new InverseUserPropertyElement()
                    {
                        Element = p.Parent
                    }).Distinct().ToList()
                };

                inverseElements.Add(inverseUserProperty);
            }
            return inverseElements;
        }

        /// <summary>
        /// Same as the element version, but the context is an element revision found by the
        /// source's ContextRevisionPointId.
        /// </summary>
        private IList<object> CalculateInverseProperties(RiaSession session, IElementRevision sourceEntity, IEnumerable<Filter> filter)
        {
            IList<object> inverseElements = new List<object>();
            if (sourceEntity == null) return inverseElements;

            IElementRevision context = null;
            var project = session.GetProjectOrDefault();
            // The project is preferred, and the organization is used only when there is no
            // project. With neither, context stays null and is still passed on.
            if (project != null)
            {
                context = project.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
            }
            else
            {
                var org = session.GetOrganizationOrDefault();
                if (org != null)
                {
                    context = org.GetRevisionByRevisionPointId(session, sourceEntity.ContextRevisionPointId);
                }
            }

            // Filtering and inheritance follow the same two-pass order as the element version.
            IEnumerable<IPropertyTypeRevision> contextPropertyTypes = GetItems(session,
                sourceEntity.StereoType.GetContextPropertyTypes(context), "PropertyTypes", filter);

            contextPropertyTypes = GetItems(session,
                sourceEntity.StereoType.SuperStereotype.CollectInheritedPropertyTypes(contextPropertyTypes, context),
                "PropertyTypes", new Filter[0]);

            foreach (var pt in contextPropertyTypes.Where(pt =>
                pt.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY && pt.PropertyType != null))
            {
                var elementProperties = sourceEntity.GetReferencingPropertiesForInverseReference(pt, session);

                // Entries hold revision types, but the element-reference selection and
                // one-entry-per-property-type rule match the element version.
                var inverseUserProperty = new InverseUserPropertyRevision
                {
                    PropertyType = pt,
                    ReferencingElements = elementProperties.Select(p =>
                    new InverseUserPropertyElementRevision
                    {
                        Element = p.Parent
                    }).Distinct().ToList()
                };

                inverseElements.Add(inverseUserProperty);
            }
            return inverseElements;
        }
    }
}
