/*
 * Builds the view data for pattern dialogs requested through an operation id: selecting a pattern
 * in a project or an organization, listing the patterns available to elements, and configuring a
 * chosen pattern before it is applied. ExecuteCommand routes each id to one public query method,
 * and both setting-dialog variants go through InternalQueryPatternSettingDialog. That method runs
 * fixed steps on one PatternSettingDialogData: work out whether the pattern may create or extend,
 * check stereotype rights, fill placeholders, then load stored settings. The create and extend
 * flags are set on the dialog object and narrowed by every subpattern check, and the later steps
 * read them.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.DataObjects;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Extensions;
    using Ixtevo.Objectif.Components.PatternComponent.PatternServices.Services;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
    using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// See <see cref="Ixtevo.RiaFramework.RiaServices.IModelService" />
    /// </summary>
    public class PatternDialogService : IModelService
    {
        /// <summary>
        /// See <see cref="Ixtevo.RiaFramework.RiaServices.IModelService.ExecuteCommand" />
        /// </summary>
        /// <returns>Returns <see cref="Ixtevo.RiaFramework.RiaViewData.ViewData" />.</returns>
        public RiaViewData.ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            RiaViewData.ViewData returnValue = null;

            // Matching is exact and case-sensitive, so each id must equal one of the five
            // literals.
            switch (operationId)
            {
                case "QuerySelectPatternDialog":
                    returnValue = this.QuerySelectPatternDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryPatternSettingDialog":
                    returnValue = this.QueryPatternSettingDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryAvailablePatterns":
                    returnValue = this.QueryAvailablePatterns(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QueryPatternSettingDialogWithoutPlaceholders":
                    returnValue = this.QueryPatternSettingDialogWithoutPlaceholders(session, contextEntity, inputViewDatas, filter);
                    break;
                case "QuerySelectOrgPatternDialog":
                    returnValue = this.QuerySelectOrgPatternDialog(session, contextEntity, inputViewDatas, filter);
                    break;
                // A null operationId also lands here, because a switch on a string sends null to
                // the default branch when there is no null case.
                default:
                    throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }

            return returnValue;
        }

        /// <summary>
        /// Return the avaliable pattern for selected element dialog 
        /// </summary>
        public RiaViewData.ViewData QueryAvailablePatterns(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The result object is created up front but discarded on the activity-reference path
            // below.
            var returnValue = new QueryAvailablePatternsResultViewData();

            // An activity whose kind is not Activity gets a null result instead of an empty list.
            // QuerySelectPatternDialog throws for the same case instead.
            if (contextEntity is Activity activity && activity.ActivityKind != ActivityKind.Activity)
            {
                return null;
            }

            // Steuerungselemente können u.U. kein Pattern haben webent Adressierung an der Datengruppe vorgenommen wird
            var elements = inputViewDatas.OfType<QueryCurrentElementStateViewData>()
                                         .Where(vd => vd.EntityId != null && vd.EntityId.HasAccessKind(RiaAccessScopes.AccessKind.Read, false))
                                         .Select(vd => EntityService.QueryEntity<IElement>(session, vd.EntityId));
            // The element sequence is deferred LINQ, so EntityService runs only when the
            // collection query enumerates it. Input view datas of other types, without an entity
            // id, or without read access are dropped silently rather than reported.
            returnValue.EntitiesWithPatterns = ViewDataServiceFactory.QueryViewDataCollection<AvailablePatternsViewData>(session, elements, 0, filter);
            return returnValue;
        }

        /// <summary>
        /// Returns a <see cref="PatternDialogViewData"></see>.
        /// </summary>
        /// <param name="session">RiaSession objec.</param>
        /// <param name="contextEntity">Context entity.</param>
        /// <param name="inputViewDatas">List of <see cref="ViewData"/> objects.</param>
        /// <param name="filter">A filter for returned objects.</param>
        /// <returns><see cref="ViewData"/> as PatternDialogViewData.</returns>
        public RiaViewData.ViewData QueryPatternSettingDialog(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Placeholder initialization is on here, so the dialog gets name and property
            // placeholders computed from the pattern and the command context.
            return this.InternalQueryPatternSettingDialog(session, contextEntity, inputViewDatas, filter, withPlaceholdersInit: true);
        }

        /// <summary>
        /// Returns a <see cref="PatternDialogViewData"></see>.
        /// </summary>
        /// <param name="session">RiaSession objec.</param>
        /// <param name="contextEntity">Context entity.</param>
        /// <param name="inputViewDatas">List of <see cref="ViewData"/> objects.</param>
        /// <param name="filter">A filter for returned objects.</param>
        /// <returns><see cref="ViewData"/> as PatternDialogViewData.</returns>
        public RiaViewData.ViewData QueryPatternSettingDialogWithoutPlaceholders(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Placeholder initialization is off, so the placeholder collections are built from
            // empty sources and no ApplyPatternPlaceholderService is created.
            return this.InternalQueryPatternSettingDialog(session, contextEntity, inputViewDatas, filter, withPlaceholdersInit: false);
        }

        /// <summary>
        /// Returns a <see cref="SelectOrgPatternDialogData"></see>.
        /// </summary>
        /// <param name="session">RiaSession objec.</param>
        /// <param name="contextEntity">Context entity.</param>
        /// <param name="inputViewDatas">List of <see cref="ViewData"/> objects.</param>
        /// <param name="filter">A filter for returned objects.</param>
        /// <returns><see cref="ViewData"/> as PatternDialogViewData.</returns>
        public RiaViewData.ViewData QuerySelectOrgPatternDialog(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The dialog is rooted at the session's organization; the context entity and input
            // view datas are not used.
            SelectOrgPatternDialogData selectPatternDialog = ViewDataServiceFactory.QueryViewData<SelectOrgPatternDialogData>(session, session.GetOrganization(), 6, filter);
            // The filters are also sent back as XML text, one string per filter, in input order. A
            // null filter sequence makes Select throw.
            selectPatternDialog.Filter = filter.Select(f => f.ToXml()).ToList();
            return selectPatternDialog;
        }

        /// <summary>
        /// Returns a <see cref="SelectPatternDialogData"/>.
        /// This dialog searches for Patterns. 
        /// The general filter concept filters the viewable patterns, but not the contiainer for the patterns.
        /// The extended session context denotes the current container and allows display of the patterns from the project where the command occurred. 
        /// Reason: Objects in the filter are delivered as text in the input and output view data. 
        /// In addition, the repositories do not allow hierarchical queries using XML.
        /// </summary>
        /// <param name="session">RiaSession objec.</param>
        /// <param name="contextEntity">Pattenr entity.</param>
        /// <param name="inputViewDatas">List of <see cref="ViewData"/> objects.</param>
        /// <param name="filter">A filter for returned objects.</param>
        /// <returns><see cref="ViewData"/> as PatternDialogViewData.</returns>
        public RiaViewData.ViewData QuerySelectPatternDialog(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The dialog is rooted at the session's project, not at the context entity. The
            // context entity only supplies the variations gathered below.
            SelectPatternDialogData patternDialog = ViewDataServiceFactory.QueryViewData<SelectPatternDialogData>(session, session.GetProject(), 6, filter);

            // Same XML round trip of the filters as in QuerySelectOrgPatternDialog.
            patternDialog.Filter = filter.Select(f => f.ToXml()).ToList();

            IList<Variation> variations = new List<Variation>();
            // A context entity that is not an IElement leaves this null, so the loop is skipped
            // and the variation collection is built from an empty list.
            IElement currentElement = contextEntity as IElement;

            // This check runs after the project view data has already been queried. An activity
            // that is not of kind Activity ends the request with a message-key exception, whereas
            // QueryAvailablePatterns returns null for the same case.
            if (contextEntity is Activity command && command.ActivityKind != ActivityKind.Activity)
            {
                throw new Exception("_MESSAGE_|PatternComponent_Exceptions_NoPatternAtActivityReference");
            }

            // alle Merkmalsvarianten bilden
            while (currentElement != null)
            {
                // Variations are gathered from the nearest element outward. Example: element [A,
                // B], its owner [B, C], the project [D] gives A, B, C, D; the second B is skipped
                // by the Contains check.
                foreach (VariationConfiguration vc in currentElement.VariationConfigurations)
                {
                    if (!variations.Contains(vc.Variation))
                    {
                        variations.Add(vc.Variation);
                    }
                }

                // The walk stops after the first Project it reaches, even if that project has an
                // owner, and it also stops when an owner is null.
                currentElement = currentElement is Project ? null : currentElement.Owner;
            }

            // The collected variations, possibly none, become the dialog's context variation list,
            // using the same filters as the dialog.
            patternDialog.ContextElementVariations = ViewDataServiceFactory.QueryViewDataCollection<PatternVariationViewData>(session, variations, 0, filter);
            return patternDialog;
        }

        /// <summary>
        /// Der Moduldatencontainer wird hier ermittelt
        /// </summary>
        public RiaViewData.ViewData InternalQueryPatternSettingDialog(RiaSession session, object contextEntity, IEnumerable<RiaViewData.ViewData> inputViewDatas, IEnumerable<Filter> filters, bool withPlaceholdersInit)
        {
            // Input contract: exactly two view datas, the pattern at position 0 and the element
            // the command ran on at position 1.
            if (inputViewDatas == null)
            {
                throw new ArgumentNullException("inputViewDatas", "inputViewDatas cannot be null.");
            }

            // Count() enumerates the sequence, and each ElementAt below enumerates it again, so a
            // lazily produced sequence is walked several times.
            if (inputViewDatas.Count() != 2)
            {
                throw new ArgumentException("Count of inputViewDatas is not correct.", "inputViewDatas");
            }

            var patternEntityId = inputViewDatas.ElementAt(0).EntityId;
            var pattern = EntityService.QueryEntity<Pattern>(session, patternEntityId);
            // A null result has two causes, told apart by the entity id: an id typed as Pattern
            // means the pattern has been removed, and anything else means the caller passed the
            // wrong input.
            if (pattern == null)
            {
                // the Pattern instance might be deleted in another process
                if (patternEntityId != null && patternEntityId.EntityTypeId == typeof(Pattern).FullName)
                {
                    // Raised only when the id names the Pattern type, so the client can report a
                    // concurrent deletion instead of a programming error.
                    throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
                }

                throw new ArgumentException("inputViewDatas are not correct, expected instance of Pattern entity at position 0", "inputViewDatas");
            }

            // The second view data must resolve to an IElement; a null id or an entity of another
            // type ends in the ArgumentException below.
            var commandContext = EntityService.QueryEntity<IElement>(session, inputViewDatas.ElementAt(1).EntityId);
            if (commandContext == null)
            {
                throw new ArgumentException("inputViewDatas are not correct, command context is null", "inputViewDatas");
            }

            // The command context's stereotype name is stored in the session under this key before
            // the dialog view data is queried, so it is already present while that view data is
            // built.
            session.SetExtendedSessionData("PatternContextElementStereoType", commandContext.StereoType.Name);

            var patternSettingDialogData = ViewDataServiceFactory.QueryViewData<PatternSettingDialogData>(session, pattern, 0 /* no filter */);

            // This must run before the rights check, because it settles IsCreatePattern and
            // IsExtendPattern, and ValidatePatternBoundaryEntityStereoTypeRights reads
            // IsExtendPattern to decide whether context elements are checked.
            SetPatternContextElementApplyActions(session, patternSettingDialogData, pattern, commandContext);

            // The element context decides the later steps: rights are validated only when it is a
            // Project, and settings load only for a Project or an Organization.
            var applyPatternContextEntity = commandContext.GetElementContext(session);

            // validate access to the element types of the pattern
            ValidatePatternBoundaryEntityStereoTypeRights(session, applyPatternContextEntity as Project, patternSettingDialogData);

            // Placeholders are resolved against the command context element, not against its
            // element context.
            InitPatternNameAndPropertyPlaceholders(session, commandContext, pattern, patternSettingDialogData, filters, withPlaceholdersInit);

            LoadPatternSettings(session, applyPatternContextEntity, commandContext, pattern, patternSettingDialogData);

            return patternSettingDialogData;
        }

        /// <summary>
        /// The applyPatternContextEntity parameter receives the command context element from
        /// InternalQueryPatternSettingDialog.
        /// </summary>
        private void InitPatternNameAndPropertyPlaceholders(RiaSession riaSession, IElement applyPatternContextEntity, Pattern contextPattern, PatternSettingDialogData patternSettingDialogData, IEnumerable<Filter> filter, bool withPlaceholdersInit)
        {
            // Both sources start empty, and only InitializePlaceholders fills them, so with
            // initialization off the dialog gets placeholder collections built from nothing.
            var placeholderDefinitionInfo = new PatternPlaceholderDefinitionInfo();
            IList<EntityPropertyPlaceholderDataObject> propertyPlaceholderList = new List<EntityPropertyPlaceholderDataObject>();

            if (withPlaceholdersInit)
            {
                var placeholderService = new ApplyPatternPlaceholderService(riaSession, applyPatternContextEntity, contextPattern);

                placeholderService.InitializePlaceholders(placeholderDefinitionInfo, propertyPlaceholderList);
            }

            // Name placeholders come from the dictionary values, so the service can keep at most
            // one entry per key.
            patternSettingDialogData.NamePlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternElementNamePlaceholderViewData>(riaSession,
                                                                                                                                          placeholderDefinitionInfo.PlaceholdersDictionary.Values,
                                                                                                                                          0,
                                                                                                                                          filter);

            patternSettingDialogData.PropertyPlaceholders = ViewDataServiceFactory.QueryViewDataCollection<PatternPropertyPlaceholderViewData>(riaSession, propertyPlaceholderList, 0, filter);
        }

        private void LoadPatternSettings(RiaSession session, IElement executionContext, IElement commandContext, Pattern pattern, PatternSettingDialogData patternSettingDialogData)
        {
            var executionContextProject = executionContext as Project;
            // Project wins: the organization cast is tried only when the context is not a project.
            var executionContextOrganization = executionContextProject == null ? executionContext as Organization : null;
            // Any other context, or a null one, loads no settings and returns without error.
            if (executionContextProject == null && executionContextOrganization == null)
            {
                return;
            }

            // Settings need the user from the concrete session info, so any other session info
            // type also skips loading.
            var sessionInfo = session.SessionInfo as ObjectifSessionInfo;
            if (sessionInfo == null)
            {
                return;
            }

            // A project context loads settings for the project user; an organization context uses
            // the plain user. Both go through the same loader type.
            if (executionContextProject != null)
            {
                var projectUser = sessionInfo.GetProjectUser(session);
                var patternSettingsLoader = new PatternSettingsLoader(session, pattern, commandContext, executionContextProject, projectUser);
                patternSettingsLoader.LoadPatternSettings(patternSettingDialogData);
            }
            else
            {
                var user = sessionInfo.GetUser(session);
                var patternSettingsLoader = new PatternSettingsLoader(session, pattern, commandContext, executionContextOrganization, user);
                patternSettingsLoader.LoadPatternSettings(patternSettingDialogData);
            }
        }

        /// <summary>
        /// Decides which of create and extend the dialog offers. It throws when neither applies to
        /// the root pattern or to a subpattern, and it leaves at most one Apply flag set.
        /// </summary>
        private static void SetPatternContextElementApplyActions(RiaSession session, PatternSettingDialogData patternDialog, Pattern pattern, IElement commandContext)
        {
            var elementsInPattern = patternDialog.PatternElements.Items;
            // A pattern may mark at most one element as its context element; with two or more, the
            // target to extend is ambiguous.
            if (elementsInPattern.Count(pe => pe.IsPatternContextElement) > 1)
            {
                throw new Exception("_MESSAGE_|PatternDialogService_Error_PatternMoreThanOneContextElement|" + patternDialog.PatternName);
            }

            // Null here means the pattern has no context element, which rules out extending.
            var patternContextElement = elementsInPattern.FirstOrDefault(pe => pe.IsPatternContextElement);

            // The context element must be a concrete element, because it is matched to the
            // existing command context and is not created.
            if (patternContextElement != null &&
                patternContextElement.IsPlaceholderElement)
            {
                throw new Exception("_MESSAGE_|PatternDialogService_Error_PatternContextIsPlaceholder|" + patternContextElement.Name + "|" + patternDialog.PatternName);
            }

            // Creating is allowed when the command context counts as a refinement for this
            // pattern. Extending also needs a context element whose stereotype name the command
            // context accepts for extension.
            var isCreatePattern = commandContext.IsRefinementPatternForElement(session, pattern);
            var isExtendPattern = patternContextElement != null && commandContext.IsExtensionPatternForElement(session, pattern, patternContextElement.StereoTypeName);

            if (!isCreatePattern && !isExtendPattern)
            {
                throw new Exception("_MESSAGE_|PatternDialogService_Error_CannotApplyPattern|" + pattern.Name + "|" + commandContext.Name);
            }

            // These flags are shared state: the subpattern checks below may clear either of them,
            // but never both.
            patternDialog.IsCreatePattern = isCreatePattern;
            patternDialog.IsExtendPattern = isExtendPattern;

            if (patternContextElement != null && isExtendPattern)
            {
                // notwendig für die Titelzeile des PatternStructure Controls
                patternContextElement.ContextElementName = commandContext.Name;
            }

            // Prüfung der Subpattern
            foreach (var subPattern in patternDialog.SubPatterns.Items)
            {
                // Subpatterns are checked in order, and a flag cleared by one affects the checks
                // of all that follow.
                CheckSubPatternPatternActions(session, patternDialog, subPattern, patternContextElement, commandContext);
            }

            // Nur die Actions selbst
            patternDialog.ApplyCreateFromPattern = patternDialog.IsCreatePattern;
            // Create takes priority. Example: both flags true and no subpattern clears one gives
            // ApplyCreateFromPattern true and ApplyExtendByPattern false; a subpattern that clears
            // IsCreatePattern turns both Apply flags around.
            patternDialog.ApplyExtendByPattern = !patternDialog.IsCreatePattern;
        }

        /// <summary>
        /// Narrows the shared create and extend flags on patternDialog for one subpattern and then
        /// its nested subpatterns, depth-first. Any flag it clears stays cleared for the rest of
        /// the traversal.
        /// </summary>
        private static void CheckSubPatternPatternActions(RiaSession session, PatternSettingDialogData patternDialog, SubPatternCompositionViewData subPatternToCheck, PatternElementViewData patternContext, IElement commandContext)
        {
            var elementsInSubPattern = subPatternToCheck.PatternElements.Items;
            if (elementsInSubPattern.Count(pe => pe.IsPatternContextElement) > 1)
            {
                throw new Exception("_MESSAGE_|PatternDialogService_Error_SubPatternMoreThanOneContextElement|" + subPatternToCheck.Name);
            }

            // The child pattern of the composition is what the command context is checked against,
            // not the view data itself.
            var subPattern = EntityService.QueryEntity<PatternComposition>(session, subPatternToCheck.EntityId);
            // Example: both flags true and this child is no refinement for the context, so
            // creating is dropped and extending stays. If extending was already off, nothing would
            // remain and it throws.
            if (patternDialog.IsCreatePattern && !commandContext.IsRefinementPatternForElement(session, subPattern.ChildPattern))
            {
                if (!patternDialog.IsExtendPattern)
                {
                    throw new Exception("_MESSAGE_|PatternDialogService_Error_SubPatternDifferentContext|" + subPatternToCheck.Name + "|" + patternDialog.PatternName);
                }

                // Subpattern kann nicht erstellt werden, aber extended
                patternDialog.IsCreatePattern = false;
            }

            // The context element is looked up only while extending is still possible; otherwise
            // it stays null and the extension check below is skipped.
            PatternElementViewData patternContextElement = null;
            if (patternDialog.IsExtendPattern)
            {
                patternContextElement = elementsInSubPattern.FirstOrDefault(pe => pe.IsPatternContextElement);
                // With no context element this subpattern cannot be extended. This throws when
                // creating is already off, and otherwise turns extending off.
                if (patternContextElement == null)
                {
                    if (!patternDialog.IsCreatePattern)
                    {
                        throw new Exception("_MESSAGE_|PatternDialogService_Error_SubPatternNoContextElement|" + subPatternToCheck.Name);
                    }

                    patternDialog.IsExtendPattern = false;
                }
                else if (patternContextElement.IsPlaceholderElement)
                {
                    throw new Exception(string.Format("_MESSAGE_|PatternDialogService_Error_SubPatternContextIsPlaceholder|{0}|{1}", patternContextElement.Name, subPatternToCheck.Name));
                }
            }

            // The subpattern's own context element stereotype is checked against the command
            // context, the same rule as for the root pattern.
            if (patternDialog.IsExtendPattern && patternContextElement != null && !commandContext.IsExtensionPatternForElement(session, subPattern.ChildPattern, patternContextElement.StereoTypeName))
            {
                // Same rule as the create check: drop extend only when create is still available,
                // otherwise fail.
                if (!patternDialog.IsCreatePattern)
                {
                    throw new Exception("_MESSAGE_|PatternDialogService_Error_SubPatternDifferentContext|" + subPatternToCheck.Name + "|" + patternDialog.PatternName);
                }

                // Subpattern kann nicht extended aber erstellt
                patternDialog.IsExtendPattern = false;
            }

            // SubPatternCompositions der SubPatternComposition berücksichtigen
            foreach (var currentSubPatternComposition in subPatternToCheck.SubPatterns.Items)
            {
                // Nested compositions are checked with the same shared dialog flags, so one deep
                // subpattern can decide the outcome for the whole pattern.
                CheckSubPatternPatternActions(session, patternDialog, currentSubPatternComposition, patternContext, commandContext);
            }
        }

        /// <summary>
        /// Asserts the user's rights on the stereotypes of the pattern's concrete elements within
        /// the project context, over the root elements and every nested subpattern composition.
        /// </summary>
        private static void ValidatePatternBoundaryEntityStereoTypeRights(RiaSession session, Project contextProject, PatternSettingDialogData patternDialog)
        {
            // Organizations and other contexts get no rights check.
            if (contextProject == null)
            {
                return;
            }

            // Shared across the whole traversal so each stereotype is asserted at most once,
            // however many elements or subpatterns use it.
            var validBoundaryStereoTypeIds = new HashSet<string>();

            // Context elements are checked only when IsExtendPattern is off. While extending is
            // still possible, the context element is treated as an existing element and skipped,
            // even if creating is also allowed.
            var isCreatePattern = !patternDialog.IsExtendPattern;

            ValidatePatternBoundaryEntityStereoTypeRights(session, contextProject, isCreatePattern, patternDialog.PatternElements.Items, validBoundaryStereoTypeIds);
            foreach (var subPatternComposition in patternDialog.SubPatterns.Items)
            {
                ValidatePatternBoundaryEntityStereoTypeRights(session, contextProject, subPatternComposition, isCreatePattern, validBoundaryStereoTypeIds);
            }
        }

        /// <summary>
        /// Checks one composition's elements, then recurses into its nested compositions with the
        /// same flag and shared id set.
        /// </summary>
        private static void ValidatePatternBoundaryEntityStereoTypeRights(RiaSession session, Project contextProject, SubPatternCompositionViewData subPatternComposition, bool checkPatternContextStereoType, HashSet<string> validBoundaryStereoTypeIds)
        {
            ValidatePatternBoundaryEntityStereoTypeRights(session, contextProject, checkPatternContextStereoType, subPatternComposition.PatternElements.Items, validBoundaryStereoTypeIds);

            foreach (var currentSubPatternComposition in subPatternComposition.SubPatterns.Items)
            {
                ValidatePatternBoundaryEntityStereoTypeRights(session, contextProject, currentSubPatternComposition, checkPatternContextStereoType, validBoundaryStereoTypeIds);
            }
        }

        /// <summary>
        /// Asserts rights for each concrete element whose stereotype id has not been seen yet, and
        /// records that id once the assertion call has returned.
        /// </summary>
        private static void ValidatePatternBoundaryEntityStereoTypeRights(RiaSession session, Project contextProject, bool checkPatternContextStereoType, List<PatternElementViewData> items, HashSet<string> validBoundaryStereoTypeIds)
        {
            // Repeats the caller's guard so the method also returns harmlessly for a null project.
            if (contextProject == null)
            {
                return;
            }

            // only validate unknown entities
            foreach (var patternElementViewData in items)
            {
                // we don't validate placeholder elements
                if (patternElementViewData.IsPlaceholderElement)
                {
                    continue;
                }

                // verify lazy only once
                if (!checkPatternContextStereoType && patternElementViewData.IsPatternContextElement)
                {
                    continue;
                }

                // Example: three elements share stereotype S. The first is queried and asserted,
                // and the next two are skipped here without loading their entities.
                if (validBoundaryStereoTypeIds.Contains(patternElementViewData.EntityId.StereoTypeId))
                {
                    continue;
                }

                // Elements are loaded only on a cache miss; AssertBoundaryEntityStereotypeRights
                // is called with the project context.
                var patternElement = EntityService.QueryEntity<IElement>(session, patternElementViewData.EntityId);
                patternElement.AssertBoundaryEntityStereotypeRights(session, contextProject);
                // The id is added only after the assertion call returns, so a stereotype is cached
                // only once it has been asserted.
                validBoundaryStereoTypeIds.Add(patternElementViewData.EntityId.StereoTypeId);
            }
        }
    }
}
