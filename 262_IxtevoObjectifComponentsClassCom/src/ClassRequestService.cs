/*
 * Resolves a class, method, attribute or enumeration from an element locator and returns the
 * context view data for it. ExecuteCommand maps an operation id string to one of four locate
 * methods, which differ only in the entity type passed to LocateElementsServices.QueryEntity. Each
 * method treats the first input view data as an optional locator: when one is present it replaces
 * the incoming context entity, otherwise the caller's context entity is used as is. A null entity
 * at the end yields a null result rather than an exception.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;

using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassServices
{
    public class ClassRequestService : IModelService
    {
        /// <summary>
        /// Example: inputs holding one locator query an IClass through it, while an empty input
        /// list with a non-null contextEntity returns that entity's context unchanged.
        /// </summary>
        public ViewData LocateClassAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            ElementLocatorViewData locatorViewData = null;
            // Only the first element is examined and later ones are ignored; a first element of
            // another view data type leaves the locator null. A null sequence makes Any throw.
            if (inputViewDatas.Any())
            {
                locatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if(locatorViewData != null)
            {
                 // The query result overwrites contextEntity even when it is null, so a locator
                 // that finds nothing returns null instead of falling back to the passed entity.
                 contextEntity = LocateElementsServices.QueryEntity<IClass>(session, locatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;
            // Operation ids are compared with exact, case-sensitive equality, and any id other
            // than these four ends in the exception below.
            if (operationId == "LocateClassAndQueryContext")
            {
                outputViewData = LocateClassAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LocateMethodAndQueryContext")
            {
                outputViewData = LocateMethodAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LocateAttributeAndQueryContext")
            {
                outputViewData = LocateAttributeAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "LocateEnumerationAndQueryContext")
            {
                outputViewData = LocateEnumerationAndQueryContext(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new System.Exception($"Unknown operation id: {operationId}");
            }
            return outputViewData;
        }
        /// <summary>
        /// Same flow as LocateClassAndQueryContext, with the locator resolved as an IMethod.
        /// </summary>
        public ViewData LocateMethodAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            ElementLocatorViewData locatorViewData = null;
            if (inputViewDatas.Any())
            {
                locatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if(locatorViewData != null)
            {
                 contextEntity = LocateElementsServices.QueryEntity<IMethod>(session, locatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }
        /// <summary>
        /// Same flow, with the locator resolved as an IAttribute.
        /// </summary>
        public ViewData LocateAttributeAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            ElementLocatorViewData locatorViewData = null;
            if (inputViewDatas.Any())
            {
                locatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if(locatorViewData != null)
            {
                 contextEntity = LocateElementsServices.QueryEntity<IAttribute>(session, locatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }
        /// <summary>
        /// Same flow, with the locator resolved as an IEnumeration.
        /// </summary>
        public ViewData LocateEnumerationAndQueryContext(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, 
            IEnumerable<Filter> filter)
        {
            ElementLocatorViewData locatorViewData = null;
            if (inputViewDatas.Any())
            {
                locatorViewData = inputViewDatas.ElementAt(0) as ElementLocatorViewData;
            }

            if(locatorViewData != null)
            {
                 contextEntity = LocateElementsServices.QueryEntity<IEnumeration>(session, locatorViewData);
            }

            if (contextEntity == null)
            {
                return null;
            }

            return ViewDataServiceFactory.QueryViewData<EntityContextViewData>(session, contextEntity);
        }
    }
}
