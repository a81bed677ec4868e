/*
 * Maps a Persona entity, or one of its saved revisions, to and from the PersonaDialogData used by
 * the persona edit dialog. Reading copies the scalar persona fields and loads dialog settings for
 * the current database user. It also builds child view data for the needs and scenario
 * relationships, plus element state and history, and works out the owning package or pattern.
 * Writing stores the dialog settings, copies the editable fields back, updates element state, and
 * then persists the persona followed by its two owned relationship lists. Creation picks the owner
 * from the parent object's type and stamps a generated identifier from the chosen stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    /// Specializes the entity-and-revision base for the PersonaDialogData, Persona and
    /// PersonaRevision triple; every member here is either an override or the private helper used
    /// by one.
    /// </summary>
    public class PersonaDialogDataService: 
        EntityAndRevisionViewDataServiceBase<PersonaDialogData, Persona, PersonaRevision>
    {
        /// <summary>
        /// Fills the dialog view data from an existing persona, or, when sourceEntity is null, as a
        /// blank dialog for a new persona under parentEntity. depth is passed on to every child
        /// query, and filter limits which relationship items are loaded.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PersonaDialogData resultViewData, object parentEntity, Persona sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Dialog settings are keyed by database user and view-data type, and they are loaded
            // before the null check, so new and existing personas both get them.
            var databaseUser = session.GetDatabaseUser();
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grand-child counts are fetched only for a request at depth 1; at any other depth
                // null is handed to the collection queries below.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                  // immediate data of diagram element Persona
                resultViewData.Name = sourceEntity.Instance.Name;

                  // immediate data
                resultViewData.Quote = sourceEntity.Quote;

                  // immediate data
                resultViewData.Prerequisites = sourceEntity.Prerequisites;

                  // immediate data
                resultViewData.BusinessGoals = sourceEntity.BusinessGoals;

                  // immediate data
                resultViewData.ShortDescription = sourceEntity.ShortDescription;

                  // immediate data
                resultViewData.DetailedDescription = sourceEntity.DetailedDescription;

                  // immediate data
                resultViewData.Experience = sourceEntity.Experience;

                  // immediate data
                resultViewData.Birthday = sourceEntity.Birthday;

                  // immediate data
                resultViewData.FamilyStatus = sourceEntity.FamilyStatus;

                  // immediate data
                resultViewData.Children = sourceEntity.Children;

                  // immediate data
                resultViewData.Residence = sourceEntity.Residence;

                  // immediate data
                resultViewData.Photo = sourceEntity.Photo;

                  // immediate data
                resultViewData.Category = sourceEntity.Category;

                  // immediate data
                resultViewData.Occupation = sourceEntity.Occupation;

                  // immediate data
                resultViewData.Education = sourceEntity.Education;

                  // immediate data
                resultViewData.Employer = sourceEntity.Employer;

                  // immediate data
                resultViewData.CareerGoals = sourceEntity.CareerGoals;

                  // immediate data
                resultViewData.FavoriteKindOfCommunication = sourceEntity.FavoriteKindOfCommunication;

                  // immediate data
                resultViewData.WorkingEnvironment = sourceEntity.WorkingEnvironment;

                  // immediate data
                resultViewData.ProfessionalInterests = sourceEntity.ProfessionalInterests;

                  // immediate data
                resultViewData.TeamplayerQualities = sourceEntity.TeamplayerQualities;

                  // immediate data
                resultViewData.FinancialStatus = sourceEntity.FinancialStatus;

                  // immediate data
                resultViewData.HousingSituation = sourceEntity.HousingSituation;

                  // immediate data
                resultViewData.Hobbies = sourceEntity.Hobbies;

                  // immediate data
                resultViewData.Preferences = sourceEntity.Preferences;

                  // immediate data
                resultViewData.Ambition = sourceEntity.Ambition;

                  // immediate data
                resultViewData.TechnicalEquipmentPrivate = sourceEntity.TechnicalEquipmentPrivate;

                  // immediate data
                resultViewData.TechnicalEquipmentWork = sourceEntity.TechnicalEquipmentWork;

                  // immediate data
                resultViewData.Identifier = sourceEntity.Identifier;

                     // relations to lower level business objects
                var needsrshipsForNeedsRships = GetItems(session, sourceEntity.NeedsRships, "NeedsRships", filter);
                // Both relationship lists are first narrowed by the filter under their property
                // names, then turned into child view data at the same depth with the shared
                // grand-child counts.
                var personascenariorshpsForPersonaScenarioRshps = GetItems(session, sourceEntity.PersonaScenarioRshps, "PersonaScenarioRshps", filter);
                resultViewData.NeedsRships = ViewDataServiceFactory.QueryViewDataCollection<PersonaNeedsRshipViewData>(session, needsrshipsForNeedsRships, depth, filter, grandChildCounts);
                // The dialog's OwningRelationships list is built from the entity's
                // PersonaScenarioRshps collection; CopyToEntity uses the same pairing when writing
                // back.
                resultViewData.OwningRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwningPersonaScenarioViewData>(session, personascenariorshpsForPersonaScenarioRshps, depth, filter, grandChildCounts);

                // Element state and dialog history are both built from the persona's underlying
                // Instance, with the requested entity type passed through.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The owner is the package if one is set, otherwise the parent pattern; with
                // neither, OwnerEntityId keeps whatever value the view data already had.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // New-persona path: no persona fields are copied. Only the owner id (when a parent
                // is given) and the initialized element state and history for that parent are set.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Creates a persona for a dialog save. It first attaches the persona under the parent
        /// through the two-argument overload, then stamps the identifier, so GenerateIdentifier
        /// runs after the owner is set.
        /// </summary>
        protected override Persona CreateEntity(RiaSession session, object parentEntity, PersonaDialogData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);
            // The identifier is set only here at creation; CopyToEntity never copies Identifier
            // back from the view data, so later dialog saves leave it unchanged.
            result.Identifier = GenerateIdentifier(session, result, sourceViewData);
            return result;
        }
        
        /// <summary>
        /// Writes an edited dialog back onto a persona. Each editable scalar field is overwritten
        /// with the view data's value, so a null in the dialog replaces the stored value.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Persona targetEntity, PersonaDialogData sourceViewData)
        {
            // Settings are saved under the incoming view data's own type, the same key used when
            // they were loaded in CopyFromEntity.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Quote = sourceViewData.Quote;
            targetEntity.Prerequisites = sourceViewData.Prerequisites;
            targetEntity.BusinessGoals = sourceViewData.BusinessGoals;
            targetEntity.ShortDescription = sourceViewData.ShortDescription;
            targetEntity.DetailedDescription = sourceViewData.DetailedDescription;
            targetEntity.Experience = sourceViewData.Experience;
            targetEntity.Birthday = sourceViewData.Birthday;
            targetEntity.FamilyStatus = sourceViewData.FamilyStatus;
            targetEntity.Children = sourceViewData.Children;
            targetEntity.Residence = sourceViewData.Residence;
            targetEntity.Photo = sourceViewData.Photo;
            targetEntity.Category = sourceViewData.Category;
            targetEntity.Occupation = sourceViewData.Occupation;
            targetEntity.Education = sourceViewData.Education;
            targetEntity.Employer = sourceViewData.Employer;
            targetEntity.CareerGoals = sourceViewData.CareerGoals;
            targetEntity.FavoriteKindOfCommunication = sourceViewData.FavoriteKindOfCommunication;
            targetEntity.WorkingEnvironment = sourceViewData.WorkingEnvironment;
            targetEntity.ProfessionalInterests = sourceViewData.ProfessionalInterests;
            targetEntity.TeamplayerQualities = sourceViewData.TeamplayerQualities;
            targetEntity.FinancialStatus = sourceViewData.FinancialStatus;
            targetEntity.HousingSituation = sourceViewData.HousingSituation;
            targetEntity.Hobbies = sourceViewData.Hobbies;
            targetEntity.Preferences = sourceViewData.Preferences;
            targetEntity.Ambition = sourceViewData.Ambition;
            targetEntity.TechnicalEquipmentPrivate = sourceViewData.TechnicalEquipmentPrivate;
            targetEntity.TechnicalEquipmentWork = sourceViewData.TechnicalEquipmentWork;
            // Element state is pushed to the Instance only when the dialog sent one; a null
            // Element leaves the Instance's element state untouched.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            // The persona is passed to SaveOrUpdate before the two owned lists, which are then
            // saved with it as their owner, each from the dialog's list into the persona's
            // matching collection.
            session.SaveOrUpdate(targetEntity);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.NeedsRships, sourceViewData.NeedsRships);
            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PersonaScenarioRshps, sourceViewData.OwningRelationships);
        }

        /// <summary>
        /// Chooses how the new persona is attached, based on the parent's runtime type. The checks
        /// run in this order: package, pattern, element, then a domain wrapper. A parent that
        /// matches none of them yields null.
        /// </summary>
        protected override Persona CreateEntity(RiaSession session, object parentEntity)
        {
            Persona result = null;
            if (parentEntity is IPackage package)
            {
                result = new Persona(session) {Package = package};
            }
            else if (parentEntity is Pattern pattern)
            {
                result = new Persona(session) {ParentAsPattern = pattern};
            }
            else if (parentEntity is IElement element)
            {
                // Under a plain element, the persona has no owner property of its own, so the link
                // goes through its Instance's Parent instead.
                result = new Persona(session);
                result.Instance.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the same checks run again on the wrapped instance;
                // for example, a wrapper around a package ends up in the first branch.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Read-only counterpart of CopyFromEntity for a stored revision, with the same fields and
        /// child collections. It sets no dialog settings and no owner id, and the element views are
        /// queried without an entity type. A null revision leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaDialogData resultViewData, object parentEntity, PersonaRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The id passed to GetGrandChildCounts comes from the revision object here,
                    // not from a Persona.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                  // immediate data of diagram element Persona
                resultViewData.Name = sourceEntity.Instance.Name;

                  // immediate data
                resultViewData.Quote = sourceEntity.Quote;

                  // immediate data
                resultViewData.Prerequisites = sourceEntity.Prerequisites;

                  // immediate data
                resultViewData.BusinessGoals = sourceEntity.BusinessGoals;

                  // immediate data
                resultViewData.ShortDescription = sourceEntity.ShortDescription;

                  // immediate data
                resultViewData.DetailedDescription = sourceEntity.DetailedDescription;

                  // immediate data
                resultViewData.Experience = sourceEntity.Experience;

                  // immediate data
                resultViewData.Birthday = sourceEntity.Birthday;

                  // immediate data
                resultViewData.FamilyStatus = sourceEntity.FamilyStatus;

                  // immediate data
                resultViewData.Children = sourceEntity.Children;

                  // immediate data
                resultViewData.Residence = sourceEntity.Residence;

                  // immediate data
                resultViewData.Photo = sourceEntity.Photo;

                  // immediate data
                resultViewData.Category = sourceEntity.Category;

                  // immediate data
                resultViewData.Occupation = sourceEntity.Occupation;

                  // immediate data
                resultViewData.Education = sourceEntity.Education;

                  // immediate data
                resultViewData.Employer = sourceEntity.Employer;

                  // immediate data
                resultViewData.CareerGoals = sourceEntity.CareerGoals;

                  // immediate data
                resultViewData.FavoriteKindOfCommunication = sourceEntity.FavoriteKindOfCommunication;

                  // immediate data
                resultViewData.WorkingEnvironment = sourceEntity.WorkingEnvironment;

                  // immediate data
                resultViewData.ProfessionalInterests = sourceEntity.ProfessionalInterests;

                  // immediate data
                resultViewData.TeamplayerQualities = sourceEntity.TeamplayerQualities;

                  // immediate data
                resultViewData.FinancialStatus = sourceEntity.FinancialStatus;

                  // immediate data
                resultViewData.HousingSituation = sourceEntity.HousingSituation;

                  // immediate data
                resultViewData.Hobbies = sourceEntity.Hobbies;

                  // immediate data
                resultViewData.Preferences = sourceEntity.Preferences;

                  // immediate data
                resultViewData.Ambition = sourceEntity.Ambition;

                  // immediate data
                resultViewData.TechnicalEquipmentPrivate = sourceEntity.TechnicalEquipmentPrivate;

                  // immediate data
                resultViewData.TechnicalEquipmentWork = sourceEntity.TechnicalEquipmentWork;

                  // immediate data
                resultViewData.Identifier = sourceEntity.Identifier;

                     // relations to lower level business objects
                var needsrships = GetItems(session, sourceEntity.NeedsRships, "NeedsRships", filter);
                var personascenariorshps = GetItems(session, sourceEntity.PersonaScenarioRshps, "PersonaScenarioRshps", filter);
                resultViewData.NeedsRships = ViewDataServiceFactory.QueryViewDataCollection<PersonaNeedsRshipViewData>(session, needsrships, depth, filter, grandChildCounts);
                resultViewData.OwningRelationships = ViewDataServiceFactory.QueryViewDataCollection<OwningPersonaScenarioViewData>(session, personascenariorshps, depth, filter, grandChildCounts);

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }

        /// <summary>
        /// Builds the identifier from the stereotype selected in the dialog: Element.StereoTypeId
        /// is looked up as an IStereoType and used as the template key for the persona's Instance.
        /// Element must therefore be set whenever a persona is created from dialog data.
        /// </summary>
        private string GenerateIdentifier(RiaSession session, Persona persona, PersonaDialogData sourceViewData)
        {
            var templateKey = EntityService.QueryEntity<IStereoType>(session, sourceViewData.Element.StereoTypeId);
            string identifier = IdentifierGeneration.GenerateIdentifier(session, templateKey, persona.Instance, true);

            return identifier;
        }
    }
}
