/*
 * Validates clipboard copy and move requests against a target element and provides the shared
 * checks that concrete clipboard extensions build on. ValidateTargetAndClipboardElements runs
 * three stages in order and stops at the first that yields an error: whether the target's type may
 * receive pasted elements, per-element structural checks in
 * IsTargetValidOwnerForClipboardElements, and access rights in CheckAccessKind. The structural
 * checks drop elements outside the target's context hierarchy or pattern, resolve relationships to
 * one of their ends, read the type's allowed copy/move flags and apply the drag-and-drop parent
 * rules, collecting distinct error keys along the way. Errors and confirmation texts are
 * pipe-separated localization keys with arguments, each line prefixed with "_MESSAGE_|". Derived
 * classes supply the actual copy and move execution and may override most checks.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    using Ixtevo.Objectif.Components.CoreComponent.CoreCommon;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
    using RiaServices = Ixtevo.RiaFramework.RiaServices;

    /// <summary>
    /// The generic argument only fixes the type reported through EntityType. The class holds no
    /// instance state, so every check works only on its arguments and the session.
    /// </summary>
    public abstract class ClipboardExtensionBase<TEntityType> : IClipboardExtension where TEntityType : class {
        /// <summary>
        /// Localization keys. Callers append "|" and a display name as the format argument where
        /// the key needs one; this key is used bare when the target has no name.
        /// </summary>
        protected static readonly string DefaultTargetCopyPasteNotAllowedErrorLocalization = "ClipboardService_Exceptions_NotAllowed_ForTargetViewModel";

        protected static readonly string DefaultTargetCopyPasteNotAllowedErrorWithNameLocalization = "ClipboardService_Exceptions_NotAllowed_ForTargetViewModelWithName";

        protected static readonly string DefaultTargetRightsErrorLocalization = "ClipboardService_Exceptions_InsufficientRights_ForTargetViewModel";

        protected static readonly string DefaultSourceRightsErrorForMoveLocalization = "ClipboardService_Exceptions_InsufficientRights_ForClipboardViewModelsToMoveFormat";

        protected static readonly string DefaultSourceRightsErrorForCopyLocalization = "ClipboardService_Exceptions_InsufficientRights_ForClipboardViewModelsToCopyFormat";

        /// <summary>
        /// Used only for copy, and reported as soon as any Project appears in the selection.
        /// </summary>
        protected static readonly string CopyProjectsException = "Clipboard_Error_CannotCopyProjects";

        protected static readonly string CopyOrganizationsException = "Clipboard_Error_CannotCopyOrganizations";

        /// <summary>
        /// A moved source needs Delete access and a copied source only Read, while the target needs
        /// Delete in both cases; HasSourceRequiredRights picks between the source kinds by isMove.
        /// </summary>
        protected static RiaAccessScopes.AccessKind RequiredSourceAccessKindForMove {
            get {
                return RiaAccessScopes.AccessKind.Delete;
            }
        }

        protected static RiaAccessScopes.AccessKind RequiredSourceAccessKindForCopy {
            get {
                return RiaAccessScopes.AccessKind.Read;
            }
        }

        protected static RiaAccessScopes.AccessKind RequiredTargetAccessKind {
            get {
                return RiaAccessScopes.AccessKind.Delete;
            }
        }

        public abstract int Priority { get; }

        /// <summary>
        /// Reports the generic argument as a runtime Type.
        /// </summary>
        public Type EntityType {
            get { return typeof(TEntityType); }
        }

        public abstract bool IsValid(RiaServices.RiaSession session, object contextEntity);

        public abstract ViewData ExecuteCopyForClipboardElements(
            RiaServices.RiaSession session,
            IElement target,
            IEnumerable<ViewData> clipboardViewDatas,
            IEnumerable<Filter> filter);

        public abstract ViewData ExecuteMoveForClipboardElements(
            RiaServices.RiaSession session,
            IElement target,
            IEnumerable<ViewData> clipboardViewDatas,
            IEnumerable<Filter> filter); 

        /// <summary>
        /// Returns an ErrorResultViewData from the first failing stage, or the
        /// ClipboardValidationResultViewData from the ownership check when every stage passes.
        /// Rights are checked only after structural validation succeeds, so a selection with both
        /// kinds of problem reports only the structural ones. Only the dictionary keys reach the
        /// rights check; the EntityId lists are used for relationship resolution.
        /// </summary>
        public virtual ViewData ValidateTargetAndClipboardElements(RiaServices.RiaSession session, IElement target, IDictionary<IElement, IEnumerable<EntityId>> sourceElements, bool isMove)
        {
            var targetElementType = GetElementType(target);
            if (!CanBeTargetForCopyOrMove(target, targetElementType))
            {
                // The bare key is used when the target's display name is blank. Otherwise the
                // result is the WithName key, "|" and the name, e.g.
                // ClipboardService_Exceptions_NotAllowed_ForTargetViewModelWithName|Sales.
                var errorMessage = string.IsNullOrWhiteSpace(GetNameFromElement(target))
                    ? (DefaultTargetCopyPasteNotAllowedErrorLocalization ?? "")
                    : DefaultTargetCopyPasteNotAllowedErrorWithNameLocalization + "|" + GetNameFromElement(target);
                return new ErrorResultViewData()
                {
                    ErrorMessage =
                        GetFormattedErrorMessage(errorMessage)
                };
            }

            var viewData = IsTargetValidOwnerForClipboardElements(session, target, sourceElements, isMove);
            if (viewData is ErrorResultViewData)
            {
                return viewData;
            }
            // Overrides of IsTargetValidOwnerForClipboardElements must return one of these two
            // types. Any other result, including null, ends in the exception below.
            var validViewData = viewData as ClipboardValidationResultViewData;
            if (validViewData == null)
            {
                throw new Exception("Result should be of 'ErrorResultViewData' or 'ClipboardValidationResultViewData' type.");    
            }
            // Only the clipboard elements themselves are rights-checked here; CheckAccessKind
            // skips any of them that is a relationship.
            var rightsErrorsViewData = CheckAccessKind(session, target, sourceElements.Keys, isMove);
            if (rightsErrorsViewData != null)
            {
                return rightsErrorsViewData;
            }
            return validViewData;
        }

        /// <summary>
        /// In this base version the decision rests only on the attribute data of the target's
        /// resolved type, and the element instance is not consulted.
        /// </summary>
        public virtual bool CanBeTargetForCopyOrMove(IElement targetParent, Type targetParentType)
        {
            return AllowedCopyMoveActionAttribute.GetCanBeTargetFromType(targetParentType);
        }

        /// <summary>
        /// Collects every structural problem instead of stopping at the first, except when a copy
        /// includes a Project or Organization, which returns at once. Elements rejected by the
        /// hierarchy or pattern filters are skipped later, so each filter contributes only its
        /// single summary message. On success, ValidClipboardElements holds the accepted elements,
        /// with each non-metamodel relationship replaced by the end chosen for it.
        /// </summary>
        public virtual ViewData IsTargetValidOwnerForClipboardElements(RiaServices.RiaSession session, IElement target, IDictionary<IElement, IEnumerable<EntityId>> sourceElements, bool isMove) {
            var validElements = new List<IElement>();
            var clipBoardAction = isMove ? "Move" : "Copy";
            var errorMessages = new List<string>();
            var stereoTypeErrorMessages = new List<string>();
            // A copy rejects the whole selection on the first Project or Organization found,
            // before any other check runs. A move has no such rule here.
            if (!isMove) {
                // Is Project or Organization is in selection?
                foreach (var element in sourceElements.Keys) {
                    var errorResult = GetErrorMessageForCopyOfProjectOrOrganization(element.EntityTypeName);
                    if (errorResult != null) {
                        return errorResult;
                    }
                }
            }
            // ToList hands GetNotValidElements a fresh copy to remove from, so the dictionary
            // stays untouched and both filters see the full key set. An element passes when its
            // HierarchicalOwnerId starts with that of the target's element context.
            var selectedElementsNotinHierarchyofTarget =
                   GetNotValidElements<IElement>(
                       sourceElements.Keys.ToList(), 
                       e => IsElementInHierarchyOf(target.GetElementContext(), e));
            if (selectedElementsNotinHierarchyofTarget.Count > 0) {
                AddDistinctMessage(errorMessages, $"Clipboard_Error_Cannot{clipBoardAction}ExternalElements");
            }

            // When the target lies inside a pattern, each element must lie inside that same
            // pattern. When it does not, no element may belong to any pattern.
            var targetPatternOwner = target.GetOwningPattern();
            var invalidElements =
                GetNotValidElements<IElement>(
                    sourceElements.Keys.ToList(),
                    e => IsValidPatternOrNotPatternElement(targetPatternOwner, e));
            if (invalidElements.Count > 0)
            {
                // Pattern failures are merged into the same skip list without duplicates, so the
                // main loop ignores elements that failed either filter.
                for (var i = 0; i < invalidElements.Count; i++)
                {
                    if (!selectedElementsNotinHierarchyofTarget.Contains(invalidElements[i]))
                    {
                        selectedElementsNotinHierarchyofTarget.Add(invalidElements[i]);
                    }
                }
                // A non-null owning pattern means elements are going into a pattern, e.g.
                // Clipboard_Error_CannotCopyElementsToPattern. Otherwise they are being taken out
                // of one, giving ...ElementsFromPattern.
                var direction = targetPatternOwner != null ? "To" : "From";
                AddDistinctMessage(errorMessages, $"Clipboard_Error_Cannot{clipBoardAction}Elements{direction}Pattern");
            }

            foreach (var kv in sourceElements)
            {
                var element = kv.Key;

                if (selectedElementsNotinHierarchyofTarget.Contains(element))
                {
                    continue;
                }
                var elementType = GetElementType(element);

                // Types marked with IsReferenceOfElementAttribute are relationships that still
                // follow the ordinary element path below.
                var elementIsMetaModelElement = elementType.IsDefined(typeof(IsReferenceOfElementAttribute), false);
                // A relationship is replaced by one of its ends, and that end then faces the
                // allowed-action and source-rights checks; the relationship itself is never added.
                // The context comparison further down does not apply on this path.
                if (element.GetIsRelationship() && !elementIsMetaModelElement)
                {
                    IElement validRelationshipElement;
                    string validRelationshipElementError;
                    if (!IsElementValidOwnerForRelationshipElements(session, target, element, kv.Value, isMove, out validRelationshipElement, out validRelationshipElementError))
                    {
                        AddDistinctMessage(errorMessages, validRelationshipElementError);
                        continue;
                    }
                    string copyMoveActionError;
                    // Allowed actions are read from the resolved end's type, not from the
                    // relationship's own type.
                    if (!IsCopyOrMoveAllowed(session, target, GetElementType(validRelationshipElement), validRelationshipElement, isMove, out copyMoveActionError))
                    {
                        AddDistinctMessage(errorMessages, copyMoveActionError);
                        continue;
                    }
                    string rightsError;
                    if (!HasSourceRequiredRights(session, validRelationshipElement, isMove, out rightsError))
                    {
                        AddDistinctMessage(errorMessages, rightsError);
                        continue;
                    }
                    validElements.Add(validRelationshipElement);
                    continue;
                }

                string copyMoveActionErrorMessage;
                if (!IsCopyOrMoveAllowed(session, target, elementType, element, isMove, out copyMoveActionErrorMessage))
                {
                    AddDistinctMessage(errorMessages, copyMoveActionErrorMessage);
                    continue;
                }
                // An element whose element context differs from the target's is refused with a
                // per-action message.
                if (element.GetElementContext() != target.GetElementContext())
                {
                    AddDistinctMessage(errorMessages, $"Clipboard_Error_Cannot{clipBoardAction}InDifferentContext");
                    continue;
                }
                string invalidStereotypeName;
                string parentValidationErrorMessage;
                if (IsElementValidOwnerForChildElement(session, target, element, isMove, out invalidStereotypeName, out parentValidationErrorMessage))
                {
                    validElements.Add(element);
                    continue;
                }
                // errorMessage is set only for "ParentIsInChildHierarchy" failures. Every other
                // parent rejection is reported through its stereotype name in one combined line.
                if (parentValidationErrorMessage != null)
                {
                    AddDistinctMessage(errorMessages, parentValidationErrorMessage);
                    continue;
                }
                AddDistinctMessage(stereoTypeErrorMessages, invalidStereotypeName);
            }

            var messageBuilder = new StringBuilder();
            foreach (var error in errorMessages)
            {
                // Each distinct error becomes one line of the form _MESSAGE_|key|args.
                messageBuilder.AppendLine($"{"_MESSAGE_|"}{error}");
            }
            // All stereotype rejections share one line. For example, copying Task and Role
            // elements into a target of stereotype Folder gives
            // _MESSAGE_|ClipboardService_Exceptions_InvalidStereoTypesForCopyFormat|Task,
            // Role|Folder.
            if (stereoTypeErrorMessages.Count > 0) {
                var actionErrorKey = isMove ? "ClipboardService_Exceptions_InvalidStereoTypesForMoveFormat" : "ClipboardService_Exceptions_InvalidStereoTypesForCopyFormat";
                var targetName = target.CastToIElement().StereoType.Name;
                messageBuilder.AppendLine($"{"_MESSAGE_|"}{actionErrorKey}|{string.Join(", ", stereoTypeErrorMessages.Distinct())}|{targetName}");
            }
            // Two relationships resolved to the same end would add that end twice. Keeping only
            // the first per Id keeps duplicates out of the result and out of the count used for
            // the confirmation keys.
            validElements = validElements.DistinctBy(e => e.Id).ToList();

            // Any error line fails the whole request, and valid elements are returned only when
            // the builder is empty. The valid list is turned into view data through the session
            // and also drives the caption and question keys.
            return messageBuilder.Length == 0
                           ? new ClipboardValidationResultViewData()
                                 {
                                     ValidClipboardElements =
                                         session.QueryViewDataCollection<SimpleElementViewData>(validElements),
                                     ConfirmCaptionKey = GetConfirmCaptionKey(validElements.Count > 1, isMove),
                                     ConfirmQuestionKey = GetConfirmQuestionKey(target, validElements, isMove)
                                 }
                           :
                             new ErrorResultViewData() { ErrorMessage = messageBuilder.ToString() };
        }

        /// <summary>
        /// The match is on the exact strings Project and Organization. Every other type name
        /// returns null, and the caller carries on.
        /// </summary>
        private ErrorResultViewData GetErrorMessageForCopyOfProjectOrOrganization(string entityTypeName) {
            string message = null;
            switch (entityTypeName) {
                default:
                    break;
                case "Project":
                    message = $"{"_MESSAGE_|"}{CopyProjectsException}";
                    break;
                case "Organization":
                    message = $"{"_MESSAGE_|"}{CopyOrganizationsException}";
                    break;
            }
            return string.IsNullOrEmpty(message) ? null : new ErrorResultViewData()
                                                              {
                                                                    ErrorMessage = message
                                                              };
        }

        /// <summary>
        /// Target rights are checked first, and a failure ends the check with a single message.
        /// Source rights are then checked for every non-relationship element, giving one line per
        /// distinct message. Returns null when no rights are missing.
        /// </summary>
        private ErrorResultViewData CheckAccessKind(RiaServices.RiaSession session, IElement target, IEnumerable<IElement> clipboardEntities, bool isMove)
        {
            string targetEntityNotGrantedMessage;
            if (!HasTargetRequiredRights(session, target, clipboardEntities, RequiredTargetAccessKind, out targetEntityNotGrantedMessage))
            {
                return new ErrorResultViewData { ErrorMessage = GetFormattedErrorMessage(targetEntityNotGrantedMessage) };
            }

            var sourcesNotGrantedMessages = new List<string>();
            foreach (var clipboardElement in clipboardEntities)
            {
                string sourceEntityNotGrantedMessage;
                // Relationship elements are skipped here. Non-metamodel relationships had the
                // rights of their chosen end checked during ownership validation.
                if (!clipboardElement.GetIsRelationship() && !HasSourceRequiredRights(session, clipboardElement, isMove, out sourceEntityNotGrantedMessage))
                {
                    AddDistinctMessage(sourcesNotGrantedMessages, sourceEntityNotGrantedMessage);
                }
            }
            var builder = new StringBuilder();
            foreach (var sourceNotGrantedMessage in sourcesNotGrantedMessages)
            {
                builder.AppendLine(GetFormattedErrorMessage(sourceNotGrantedMessage));
            }
            if (builder.Length > 0)
            {
                return new ErrorResultViewData
                {
                    ErrorMessage = builder.ToString()
                };
            }

            return null;
        }

        /// <summary>
        /// On failure the message is the target-rights key, "|" and the target's display name.
        /// </summary>
        protected virtual bool HasTargetRequiredRights(RiaServices.RiaSession session, IElement target, IEnumerable<IElement> clipboardEntities, RiaAccessScopes.AccessKind requiredRights, out string errorMessage)
        {
            errorMessage = null;
            if (!HasEntityRequiredRights(session, target, requiredRights))
            {
                errorMessage = DefaultTargetRightsErrorLocalization + "|" + GetNameFromElement(target);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The required kind is Delete for a move and Read for a copy. The error key also differs
        /// by action and carries the source's display name.
        /// </summary>
        protected virtual bool HasSourceRequiredRights(RiaServices.RiaSession session, IElement source, bool isMove, out string errorMessage)
        {
            errorMessage = null;
            if (!HasEntityRequiredRights(session, source, isMove ? RequiredSourceAccessKindForMove : RequiredSourceAccessKindForCopy))
            {
                var defaultError = isMove ? DefaultSourceRightsErrorForMoveLocalization : DefaultSourceRightsErrorForCopyLocalization;
                errorMessage = defaultError + "|" + GetNameFromElement(source);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// The type's allowed actions form a flag set, and a move needs the Move flag. For a copy,
        /// CopySameOwner takes precedence over Copy: with it set, copying succeeds only when the
        /// target is the element's current owner, so flags Copy|CopySameOwner with a different
        /// target still fail with the CopyOnlySameOwner message. Without CopySameOwner, a copy
        /// needs the Copy flag. childElement.Owner is dereferenced on every copy, so it must be
        /// set.
        /// </summary>
        protected virtual bool IsCopyOrMoveAllowed(RiaServices.RiaSession session, IElement target, Type childType, IElement childElement, bool isMove, out string errorMessage)
        {
            errorMessage = null;
            var allowedAction = AllowedCopyMoveActionAttribute.GetAllowedCopyMoveActionFromType(childType);

            if (isMove && (allowedAction & CopyMoveAction.Move) == 0)
            {
                errorMessage = BuildErrorMessageForAction(childType, childElement, CopyMoveAction.Move);
                return false;
            }
            if (!isMove) 
            {
                var isCopyAllowed = (allowedAction & CopyMoveAction.Copy) > 0;
                var isCopyInSameParentAllowed = (allowedAction & CopyMoveAction.CopySameOwner) > 0;
                var isTargetEqualToTargetParent = target.Id == childElement.Owner.Id;
                if (isCopyInSameParentAllowed)
                {
                    if (isTargetEqualToTargetParent)
                    {
                        return true;
                    }
                    errorMessage = BuildErrorMessageForAction(childType, childElement, CopyMoveAction.CopySameOwner);
                    return false;
                }
                if (!isCopyAllowed)
                {
                    errorMessage = BuildErrorMessageForAction(childType, childElement, CopyMoveAction.Copy);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rights come from the EntityId that the session produces for the element, not from the
        /// element itself.
        /// </summary>
        protected bool HasEntityRequiredRights(RiaServices.RiaSession session, IElement element, RiaAccessScopes.AccessKind requiredRights)
        {
            return session.GetEntityId(element).HasAccessKind(requiredRights);
        }

        /// <summary>
        /// Takes the relationship's type from SubtypeName for domain dependencies, and falls back
        /// to the runtime type when the element is not one or the lookup fails. Only the plain Move
        /// and Copy flags count here, without the CopySameOwner rule. The parent-rule message is
        /// discarded, so callers learn only true or false.
        /// </summary>
        protected virtual bool IsRelationshipValidForCopyOrMove(
            RiaServices.RiaSession session,
            IElement target,
            IElement childElement,
            bool isMove)
        {
            Type relationshipElementType;
            Type knownElementType;
            var domainDependency = childElement as IDomainDependency;
            if (domainDependency != null
                && RiaServices.EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(
                    domainDependency.SubtypeName,
                    out knownElementType))
            {
                relationshipElementType = knownElementType;
            }
            else
            {
                relationshipElementType = childElement.GetType();
            }

            if (relationshipElementType == null)
            {
                return false;
            }
            var allowedAction = AllowedCopyMoveActionAttribute.GetAllowedCopyMoveActionFromType(relationshipElementType);

            if (isMove && (allowedAction & CopyMoveAction.Move) == 0)
            {
                return false;
            }
            if (!isMove && (allowedAction & CopyMoveAction.Copy) == 0)
            {
                return false;
            }
            string msg;
            if (!DragDropService.IsValidParent(session, target, childElement, isMove, out msg))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// On any parent-rule failure the element's stereotype name is returned for the combined
        /// message. Only failures whose text contains ParentIsInChildHierarchy also produce
        /// errorMessage, with the _MESSAGE_| prefix removed so the caller adds it once.
        /// </summary>
        protected virtual bool IsElementValidOwnerForChildElement(RiaServices.RiaSession session, IElement owner, IElement element, bool isMove, out string inValidStereotypeName, out string errorMessage) 
        {
            inValidStereotypeName = null;
            errorMessage = null;
            string validationError;
            if (!DragDropService.IsValidParent(session, owner, element, isMove, out validationError))
            {
                inValidStereotypeName = element.StereoType.Name;
                if (!string.IsNullOrEmpty(validationError) && validationError.Contains("ParentIsInChildHierarchy"))
                {
                    errorMessage = validationError.Replace("_MESSAGE_|", string.Empty);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each existing end is tested as a child of the owner. If both ends pass, exactly one must
        /// be listed in devianceIds: with client Id 5 and server Id 7, ids {5} select the client,
        /// while {} or {5, 7} fail as ambiguous. If neither end passes, including when one end is
        /// missing and the other fails, the error names both. If only one end passes, that end is
        /// chosen.
        /// </summary>
        protected virtual bool IsElementValidOwnerForRelationshipElements(RiaServices.RiaSession session, IElement owner, IElement relationship, IEnumerable<EntityId> devianceIds, bool isMove, out IElement validElement, out string errorMessage)
        {
            bool clientElementIsValid = false, serverElementIsValid = false;
            validElement = null;
            errorMessage = null;
            var clientElement = relationship.GetClientElement()?.CastToIElement();
            var serverElement = relationship.GetServerElement()?.CastToIElement();
            string validationError;
            string invalidStereotypeName;
            if(clientElement != null)
            {
                clientElementIsValid = IsElementValidOwnerForChildElement(session, owner, clientElement, isMove, out validationError, out invalidStereotypeName);
            }
            if(serverElement != null)
            {
                serverElementIsValid = IsElementValidOwnerForChildElement(session, owner, serverElement, isMove, out invalidStereotypeName, out validationError);
            }
            
            if (clientElementIsValid && serverElementIsValid)
            {
                // EntityId.Id is matched against the element Id in its string form.
                var isClientElementDeviant = devianceIds.Any(id => id.Id == clientElement.Id.ToString());
                var isServerElementDeviant = devianceIds.Any(id => id.Id == serverElement.Id.ToString());
                if (isClientElementDeviant == isServerElementDeviant)
                {
                    errorMessage = $"ClipboardService_Exceptions_Relationship_BothElementsAreValid|{GetNameFromElement(clientElement)}|{GetNameFromElement(serverElement)}";
                    return false;
                }
                validElement = isClientElementDeviant ? clientElement : serverElement;
                return true;
            }
            if (!clientElementIsValid && !serverElementIsValid)
            {
                errorMessage = $"ClipboardService_Exceptions_Relationship_BothElementsAreInvalid|{GetNameFromElement(clientElement)}|{GetNameFromElement(serverElement)}";
                return false;
            }
            if (clientElementIsValid)
            {
                validElement = clientElement;
            }
            if (serverElementIsValid)
            {
                validElement = serverElement;
            }
            return true;
        }

        /// <summary>
        /// Uses reflection and returns true when the child's resolved type has a public instance
        /// property marked Subsets with PropertyName "Owner" whose declared type has exactly the
        /// owner's runtime full name. A base type or interface of the owner does not match. owner
        /// must not be null, since GetType is called on it.
        /// </summary>
        protected virtual bool IsElementValidOwnerForChildElement(RiaServices.RiaSession session, object owner, IElement child)
        {
            var childType = GetElementType(child);

            var propertyInfos = childType.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (var property in propertyInfos)
            {
                var subsetAttribute = property.GetCustomAttributes(typeof(SubsetsAttribute), false).FirstOrDefault() as SubsetsAttribute;
                if (subsetAttribute != null && subsetAttribute.PropertyName == "Owner" && owner.GetType().FullName == property.PropertyType.FullName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// User-like elements are named by their database user's full name, and a missing link in
        /// that chain yields null. A null element yields an empty string.
        /// </summary>
        protected string GetNameFromElement(IElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            var projectUser = element as ProjectUser;
            if (projectUser != null)
            {
                return projectUser.User?.DatabaseUser?.FullName;
            }
            var user = element as User;
            if (user != null)
            {
                return user.DatabaseUser?.FullName;
            }
            var databaseUser = element as DatabaseUser;
            if (databaseUser != null)
            {
                return databaseUser.FullName;
            }
            return element.Name;
        }

        /// <summary>
        /// For example, a move of several elements gives Clipboard_MoveMultiple_ConfirmCaption and
        /// a single copy gives Clipboard_Copy_ConfirmCaption.
        /// </summary>
        protected virtual string GetConfirmCaptionKey(bool isMultiple, bool isMove)
        {
            var action = isMove ? "Move" : "Copy";
            var pluralization = isMultiple ? "Multiple" : string.Empty;
            return "Clipboard_" + action + pluralization + "_ConfirmCaption";
        }

        /// <summary>
        /// Element names are used only when every valid element has one. The returned key carries
        /// the _MESSAGE_| prefix.
        /// </summary>
        protected virtual string GetConfirmQuestionKey(IElement target, IEnumerable<IElement> validEntities, bool isMove)
        {
            var hasTargetName = !string.IsNullOrEmpty(target.Name);
            var useElementNames = !validEntities.Any(e => string.IsNullOrEmpty(e.Name));
            var isMultiple = validEntities.Count() > 1;
            var result = GetConfirmQuestionKey(hasTargetName, useElementNames, target.Name, validEntities.Select(e => e.Name), isMultiple, isMove);
            return $"{"_MESSAGE_|"}{result}";
        }

        /// <summary>
        /// Picks the single or multiple form from the number of names. Copying element 'A' into
        /// target 'T' gives Clipboard_Copy_ConfirmQuestionWithTargetStringFormat|'A'|'T'. Without a
        /// target name but with element names, the result is
        /// Clipboard_Copy_ConfirmQuestionStringFormat|'A'.
        /// </summary>
        private static string GetConfirmQuestionKey(bool hasTargetName, bool useElementNames, string targetName, IEnumerable<string> elementNames, bool isMultiple, bool isMove)
        {
            var actionStem = isMove ? "Move" : "Copy";

            string GetConfirmQuestionKeyForSingleElement()
            {
                var actionStemForSingle = $"Clipboard_{actionStem}_ConfirmQuestion";
                var elementName = GetQuotedName(elementNames.FirstOrDefault());
                if (!hasTargetName && !useElementNames)
                {
                    return actionStemForSingle;
                }

                if (hasTargetName & useElementNames)
                {
                    return $"{actionStemForSingle}WithTargetStringFormat|{elementName}|{GetQuotedName(targetName)}";
                }

                if (hasTargetName)
                {
                    return $"{actionStemForSingle}WithTargetOnlyStringFormat|{GetQuotedName(targetName)}";
                }

                return $"{actionStemForSingle}StringFormat|{elementName}";
            }

            string GetConfirmQuestionKeyForMultipleElements()
            {
                // This rewrites the captured actionStem, so Copy becomes CopyMultiple. The local
                // function is called at most once per call, so the change never stacks.
                actionStem = $"{actionStem}Multiple";
                var actionStemForMultiple = $"Clipboard_{actionStem}_ConfirmQuestion";
                var names = GetItemNames();
                var appendedItemNames = string.Empty;
                // The name list is preceded by two line breaks, and it is left out whenever
                // GetItemNames returns empty.
                if (!string.IsNullOrEmpty(names))
                {
                    appendedItemNames += Environment.NewLine;
                    appendedItemNames += Environment.NewLine;
                    appendedItemNames += names;
                }

                if (hasTargetName)
                {
                    return $"{actionStemForMultiple}WithTargetStringFormat|{elementNames.Count()}|{GetQuotedName(targetName)}|{appendedItemNames}";
                }

                return $"{actionStemForMultiple}|{elementNames.Count()}|{GetQuotedName(targetName)}|{appendedItemNames}";
            }

            string GetItemNames()
            {
                var names = elementNames.ToList();
                if (names.Any(n => string.IsNullOrEmpty(n)))
                {
                    return string.Empty;
                }
                // With more than ten names only the first ten are kept and "[…]" is appended, so
                // 12 names show as 10 lines plus that marker. Any empty name suppresses the whole
                // list.
                if (elementNames.Count() > 10)
                {
                    names = elementNames.Take(10).ToList();
                    names.Add("[…]");
                }
                return string.Join(Environment.NewLine, names);
            }

            if (elementNames.Count() == 1)
            {
                return GetConfirmQuestionKeyForSingleElement();
            }

            return GetConfirmQuestionKeyForMultipleElements();
        }

        /// <summary>
        /// Wraps the name in single quotes without escaping; a null name gives ''.
        /// </summary>
        private static string GetQuotedName(string simpleName)
        {
            return $"'{simpleName}'";
        }
        
        /// <summary>
        /// Selects the domain dependencies whose SubtypeName matches exactly. By default it also
        /// removes them from the caller's list, which changes that list.
        /// </summary>
        protected static IList<IDomainDependency> GetDomainDependencies(IList<IElement> elements, string subTypeName, bool removeFromSourceList = true)
        {
            var dependencies = elements.OfType<IDomainDependency>().Where(dd => dd.SubtypeName == subTypeName).ToList();
            return GetEntities(elements, dependencies, removeFromSourceList);
        }

        protected static IList<IDomainElement> GetDomainElements(IList<IElement> elements, string subTypeName, bool removeFromSourceList = true)
        {
            var domainElements = elements.OfType<IDomainElement>().Where(dd => dd.SubtypeName == subTypeName).ToList();
            return GetEntities(elements, domainElements, removeFromSourceList);
        }

        /// <summary>
        /// Removal relies on the list's own Remove equality. The subset is returned unchanged.
        /// </summary>
        protected static IList<TReturnType> GetEntities<TReturnType>(IList<IElement> sourceCollection, IList<TReturnType> subsetCollection, bool removeFromSourceList = true) where TReturnType : IElement
        {
            if (removeFromSourceList)
            {
                foreach (var dependency in subsetCollection)
                {
                    sourceCollection.Remove(dependency);
                }
            }
            return subsetCollection;
        }

        /// <summary>
        /// Appends each item that is not already present, so repeated calls do not create
        /// duplicates.
        /// </summary>
        protected static void AddItemsToValidEntities<TCollectionItemType>(IList<IElement> validEntities, IList<TCollectionItemType> entitiesToAdd)
            where TCollectionItemType : IElement
        {
            foreach (var domainDependency in entitiesToAdd)
            {
                if (!validEntities.Contains(domainDependency))
                {
                    validEntities.Add(domainDependency);
                }
            }
        }

        /// <summary>
        /// Domain elements, domain dependencies and diagram elements are typed by looking up their
        /// SubtypeName, tested in that order. Other elements keep their runtime type. In the three
        /// matched cases the lookup's out value replaces the runtime type whatever the lookup
        /// returns.
        /// </summary>
        protected Type GetElementType(IElement element)
        {
            var elementType = element.GetType();
            var domainElement = element as IDomainElement;
            if (domainElement != null)
            {
                RiaServices.EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(domainElement.SubtypeName, out elementType);
            }
            else
            {
                var domainDependency = element as IDomainDependency;
                if (domainDependency != null)
                {
                    RiaServices.EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(domainDependency.SubtypeName, out elementType);
                }
                else
                {
                    var diagramElement = element as IDiagramElement;
                    if (diagramElement != null)
                    {
                        RiaServices.EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(diagramElement.SubtypeName, out elementType);
                    }
                }
            }
            return elementType;
        }

        /// <summary>
        /// The stereotype name goes into the localization key only for artifacts and artifact
        /// relationships. Any action other than Copy or Move maps to the CopyOnlySameOwner key; in
        /// the calls shown that action is CopySameOwner.
        /// </summary>
        protected virtual string BuildErrorMessageForAction(Type childType, IElement child, CopyMoveAction action)
        {
            var childStereoTypeName = IsChildArtifact(childType) ? child.StereoType.Name : null;
            var localizationKeyWithPrefix = childType.ToLocalizationKeyWithPrefix(childStereoTypeName);
            switch (action)
            {
                case CopyMoveAction.Copy:
                    return $"ClipboardService_Exceptions_NotAllowed_Copy|{localizationKeyWithPrefix}";
                case CopyMoveAction.Move:
                    return $"ClipboardService_Exceptions_NotAllowed_Move|{localizationKeyWithPrefix}";
                default:
                    return $"ClipboardService_Exceptions_NotAllowed_CopyOnlySameOwner|{localizationKeyWithPrefix}";
            }
        }

        protected virtual bool IsChildArtifact(Type childType)
        {
            return typeof(Artifact).IsAssignableFrom(childType) || typeof(ArtifactRelationship).IsAssignableFrom(childType);
        }

        /// <summary>
        /// A null collection is ignored. Duplicates are dropped by string equality, so each message
        /// keeps the position of its first occurrence.
        /// </summary>
        protected virtual void AddDistinctMessage(IList<string> collection, string message)
        {
            if (collection == null || collection.Contains(message))
            {
                return;
            }
            collection.Add(message);
        }

        /// <summary>
        /// Adds the same _MESSAGE_| prefix that every error and question line carries.
        /// </summary>
        protected virtual string GetFormattedErrorMessage(string error)
        {
            return $"{"_MESSAGE_|"}{error}";
        }

        /// <summary>
        /// Hierarchy is tested by string prefix on HierarchicalOwnerId. Each id in it ends in ",",
        /// so "1,4," matches "1,4,9," but not "1,42,".
        /// </summary>
        protected bool IsElementInHierarchyOf(IElement parentElement, IElement childElement)
        {
            return childElement.HierarchicalOwnerId.StartsWith(parentElement.HierarchicalOwnerId);
        }

        /// <summary>
        /// A null contextPattern means the target is outside any pattern. In that case the child
        /// passes only if it has no owning pattern, and a null child also passes.
        /// </summary>
        protected bool IsValidPatternOrNotPatternElement(Pattern contextPattern, IElement childElement)
        {
            return contextPattern != null
                       ? IsElementInHierarchyOf(contextPattern, childElement)
                       : childElement?.GetOwningPattern() == null;
        }

        /// <summary>
        /// Iterates over a copy so it can remove each failing element from sourceElements as it
        /// goes, and returns the removed elements in their original order. Callers that pass a
        /// fresh ToList keep their own collection intact.
        /// </summary>
        protected IList<TEntity> GetNotValidElements<TEntity>(IList<TEntity> sourceElements, Func<TEntity, bool> predicate)
            where TEntity : class
        {
            IList<TEntity> invalidEntities = new List<TEntity>();
            foreach (var sourceElement in sourceElements.ToList())
            {
                if (!predicate(sourceElement))
                {
                    invalidEntities.Add(sourceElement);
                    sourceElements.Remove(sourceElement);
                }
            }
            return invalidEntities;
        }

        /// <summary>
        /// Names are quoted before duplicates are removed and then sorted, so B, A, B gives 'A',
        /// 'B'.
        /// </summary>
        protected static IList<string> GetDistinctNames(IEnumerable<IElement> elements)
        {
            return elements.Select(a => $"'{a.Name}'").Distinct().OrderBy(a => a).ToList();
        }

        /// <summary>
        /// Joins with a comma and a space, e.g. 'A', 'B'.
        /// </summary>
        protected string GetJoinedNames(IList<string> names)
        {
            return string.Join(", ", names);
        }
    }
}
