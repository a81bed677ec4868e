/*
 * Renumbers the generated identifiers of every element that uses a stereotype or one of its
 * sub-stereotypes within the current context. ExecuteCommand sends the single known operation id
 * to ReallocateIdentifiersForStereoType, which checks the context entity and calls
 * RegenerateIdentifiers. That method first requires identifier settings with a pattern. It then
 * loads the affected elements and, in a separate session and transaction, resets each stereotype's
 * counter and commits. Only after that commit does it generate a new identifier for each element
 * in ascending Id order and write it back.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices
{
   public class IdentifiersService : IModelService
    {
        public ViewData ReallocateIdentifiersForStereoType(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var stereotype = contextEntity as IStereoType;
            if (stereotype == null)
            {
                throw new ArgumentException($"{nameof(contextEntity)} must be of type {nameof(IStereoType)}.");
            }

            this.RegenerateIdentifiers(session, stereotype);

            // The command changes data only and returns no view data.
            return null;
        }

        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity,
                                       IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;

            switch (operationId)
            {
                case "ReallocateIdentifiersForStereoType":
                {
                    outputViewData = this.ReallocateIdentifiersForStereoType(session, contextEntity, inputViewDatas, filter);
                        break;
                    }
                // Any operation id other than the one above throws.
                default:
                {
                    throw new Exception($"Unknown operation id: {operationId}");
                }
            }

            return outputViewData;
        }

        private void RegenerateIdentifiers(RiaSession session, IStereoType stereoType)
        {
            if (stereoType == null)
            {
                throw new ArgumentNullException(nameof(stereoType));
            }

            var contextElement = session.GetContext();
            var organization = contextElement as Organization;

            // The settings are looked up for the session's current context, so the same stereotype
            // may be rejected in one context and accepted in another.
            var uniqueIdSettings = stereoType.GetUniqueIdSettings(session, contextElement);
            if (uniqueIdSettings == null)
            {
                throw new Exception("_MESSAGE_|RegenerateIdentifiers_Exceptions_StereotypeHasNoIdentifierSettings");
            }

            if (string.IsNullOrWhiteSpace(uniqueIdSettings.IdentifierPattern))
            {
                throw new Exception("_MESSAGE_|RegenerateIdentifiers_Exceptions_StereotypeHasNoIdentifierPattern");
            }

            var nhSession = session.GetNHibernateSession();
            var stereotypes = stereoType.GetStereoTypeWithAllSubStereoTypes(session, contextElement);

            var criteria = nhSession.CreateCriteria(typeof(IElement));
            criteria.Add(Restrictions.In("StereoType", stereotypes.ToArray()));
            // A prefix match on the owner path keeps elements under the context. An owner id
            // "1/5/" matches "1/5/9/" but not "1/6/".
            criteria.Add(Restrictions.Like("HierarchicalOwnerId", contextElement.HierarchicalOwnerId + "%"));

            if (organization != null)
            {
                // In an organization context, subtrees of child organizations and projects are
                // excluded, so only elements owned at this organization's own level are
                // renumbered.
                foreach (var childOrganization in organization.ChildOrganizations)
                {
                    criteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", childOrganization.HierarchicalOwnerId + "%")));
                }

                foreach (var project in organization.Projects)
                {
                    criteria.Add(Restrictions.Not(Restrictions.Like("HierarchicalOwnerId", project.HierarchicalOwnerId + "%")));
                }
            }

            // The element list is read in the caller's session before any counter is reset.
            var affectedElements = criteria.List<IElement>();

            //this is to make sure that there are no conflicts in the identifiers
            using (var tempSession = new RiaSession(session.SessionInfo, session.Identity))
            {
                // The counter changes run in their own session and are committed there, apart from
                // the caller's transaction.
                tempSession.BeginTransaction(IsolationLevel.Snapshot);

                foreach (var stereotype in stereotypes)
                {
                    var contextElementOfTemp = tempSession.GetContext();
                    // The stereotype is reloaded by id so that the entity used and saved belongs
                    // to the temporary session.
                    var stereotypeOfTemp = (IStereoType) tempSession.QueryEntity(tempSession.GetEntityId(stereotype));
                    var uniqueId = stereotypeOfTemp.GetUniqueId(tempSession, contextElementOfTemp);

                    // Sub-stereotypes without an existing counter are skipped; the requested
                    // stereotype always gets one.
                    if (uniqueId != null || stereotypeOfTemp.Id == stereoType.Id)
                    {
                        long seed = 0;
                        var uniqueIdSettingsOfTemp = stereotypeOfTemp.GetUniqueIdSettings(tempSession, contextElementOfTemp);
                        if (uniqueIdSettingsOfTemp != null)
                        {
                            // The counter is set one increment below the seed, e.g. seed 1 and
                            // increment 1 give 0; with no settings it becomes 0.
                            seed = uniqueIdSettingsOfTemp.IdentitySeed - uniqueIdSettingsOfTemp.IdentityIncrement;
                        }

                        if (uniqueId == null)
                        {
                            uniqueId = new UniqueId { IdentityValue = seed };
                            // A new counter is attached to the context project or organization;
                            // any other kind of context throws and nothing is committed.
                            switch (contextElementOfTemp)
                            {
                                case Project _project:
                                    uniqueId.ParentAsProject = _project;
                                    break;
                                case Organization _organization:
                                    uniqueId.ParentAsOrganization = _organization;
                                    break;
                                default:
                                    throw new InvalidOperationException("Context is invalid.");
                            }

                            uniqueId.StereoType = stereotypeOfTemp;

                            tempSession.SaveOrUpdate(uniqueId);
                        }
                        else
                        {
                            uniqueId.IdentityValue = seed;
                            tempSession.SaveOrUpdate(uniqueId);
                        }
                    }
                }
                // Counters are flushed and committed before any identifier is generated below.
                tempSession.Flush();
                tempSession.Commit();
            }

            IdentifierGeneration.SetIdentifierGenerationExtendedSessionData(session);

            // Caches the reflected "Identifier" property per type name, including null for types
            // without one, so reflection runs once per type.
            var propertyNameByTypeName = new Dictionary<string, PropertyInfo>();

            // Ascending Id order makes the numbering repeatable: the element with the lowest Id is
            // processed first.
            foreach (var element in affectedElements.OrderBy(elem => elem.Id))
            {
                var identifier = IdentifierGeneration.GenerateIdentifier(session, element.StereoType, element, false);

                //special handling for projects
                var domainElementOfProject = element as IDomainElement;
                // Domain elements keep the identifier as a named property entry rather than a CLR
                // property.
                if (domainElementOfProject != null)
                {
                    IDomainElementProperty idProperty = null;
                    if (domainElementOfProject.DomainElementProperties != null && domainElementOfProject.DomainElementProperties.Count > 0)
                    {
                        idProperty = domainElementOfProject.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Identifier");
                    }
                    
                    if (idProperty != null)
                    {
                        idProperty.ValueAsString = identifier;
                    }
                    else
                    {
                        // With no "Identifier" entry, one is added only when the wrapper type
                        // matching SubtypeName declares that property. Otherwise the element is
                        // skipped without being touched, though an identifier was already
                        // generated for it.
                        var wrapperType = EntityService.GetKnownEntityWrapperTypes().FirstOrDefault(wrapper => wrapper.FullName == domainElementOfProject.SubtypeName);

                        //this is needed to check if the project has an identifier property.
                        if (wrapperType == null || wrapperType.GetProperty("Identifier") == null)
                        {
                            continue;
                        }

                        domainElementOfProject.AddItemToDomainElementProperties(
                            new IDomainElementProperty
                            {
                                PropertyName = "Identifier",
                                DomainElement = domainElementOfProject,
                                ValueAsString = identifier
                            });
                    }

                    domainElementOfProject.Touch();
                    
                }
                else
                {
                    var type = element.GetType();

                    PropertyInfo propertyInfo;
                    if (!propertyNameByTypeName.TryGetValue(type.FullName, out propertyInfo))
                    {
                        propertyInfo = type.GetProperty("Identifier");
                        propertyNameByTypeName.Add(type.FullName, propertyInfo);
                    }

                    // Types whose "Identifier" property is missing or read-only are left
                    // unchanged.
                    if (propertyInfo != null && propertyInfo.CanWrite)
                    {
                        propertyInfo.SetValue(element, identifier, null);
                    }
                }
                
            }
        }
    }
}
