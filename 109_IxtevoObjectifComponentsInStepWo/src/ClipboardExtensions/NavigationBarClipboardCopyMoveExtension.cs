/*
 * Handles clipboard copy and move onto a navigation bar ViewGroup target. On copy, clipboard items
 * whose entity type id is one of the four view group item types go to a model service command, and
 * the rest are inserted through NavigationBarDragDropService. On move, every item is inserted
 * through that service. Validation checks pattern ownership and item kinds, then returns either an
 * error or a confirmation result. Errors and confirmations are built as "_MESSAGE_|key|args"
 * strings.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions; 
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas; 
using Ixtevo.Objectif.Components.EntityComponent.Entities; 
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions; 
using Ixtevo.RiaFramework.RiaFilter; 
using Ixtevo.RiaFramework.RiaServices; 
using Ixtevo.RiaFramework.RiaViewData; 

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceServices.ClipboardExtensions 
{
    public class NavigationBarClipboardCopyMoveExtension : ClipboardExtensionBase<ViewGroup> 
    {
        /// <summary>
        /// The service id of the drag-drop service.
        /// </summary>
        public static readonly string ServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DragDropService";

        /// <summary>
        /// The copy operation id.
        /// </summary>
        public static readonly string CopyOperationId = "CopyEntity";

        /// <summary>
        /// The valid ViewGroup item types.
        /// </summary>
        private static readonly List<string> ValidViewGroupItemTypes = new List<string>
        {
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupLinkItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem",
            "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupPatternItem",
        };

        /// <inheritdoc />
        public override int Priority => 1;

        /// <inheritdoc />
        public override ViewData ExecuteCopyForClipboardElements(RiaSession session, IElement target, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            // This query is deferred, so it is evaluated again each time viewGroupItems is
            // enumerated below. An item matches only when its EntityTypeId equals one of the
            // listed full type names exactly.
            var viewGroupItems = clipboardViewDatas.Where(cvd => ValidViewGroupItemTypes.Contains(cvd.EntityId.EntityTypeId));

            var wereSomeViewGroupItemsCopied = viewGroupItems.Any();

            if (wereSomeViewGroupItemsCopied)
            {
                // Takes the view group items out of the insert set so they are handled only by the
                // command below. Except also drops duplicates from what remains.
                clipboardViewDatas = clipboardViewDatas.Except(viewGroupItems);
            }

            // The insert is skipped when every clipboard item was a view group item, leaving
            // nothing to insert.
            if (clipboardViewDatas.Any())
            {
                var dragDropService = new NavigationBarDragDropService();
                dragDropService.InsertItemInExistingGroup(session, target, clipboardViewDatas, filter);
            }

            if (wereSomeViewGroupItemsCopied)
            {
                // Runs after the insert of the other items. It passes only the view group items to
                // the copy operation of the service registered under ServiceId.
                ModelServiceFactory.ExecuteCommand(session, ServiceId, CopyOperationId, target, viewGroupItems, filter);
            }

            // No result view data is produced for copy, and the same holds for move.
            return null;
        }

        /// <inheritdoc />
        public override ViewData ExecuteMoveForClipboardElements(RiaSession session, IElement target, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            // Unlike copy, move does not split out view group items. The whole clipboard set goes
            // through the insert.
            var dragDropService = new NavigationBarDragDropService();
            dragDropService.InsertItemInExistingGroup(session, target, clipboardViewDatas, filter);

            return null;
        }

        /// <inheritdoc />
        public override bool IsValid(RiaSession session, object contextEntity)
        {
            // The extension applies only when the context entity is a ViewGroup.
            return contextEntity is ViewGroup;
        }

        /// <inheritdoc />
        public override ViewData IsTargetValidOwnerForClipboardElements(
            RiaSession session,
            IElement target,
            IDictionary<IElement, IEnumerable<EntityId>> sourceElements,
            bool isMove)
        {
            var targetViewGroup = target as ViewGroup;
            var actualSourceElements = sourceElements.Keys.ToList();

            // Only the call is made here, and all three out values are discarded.
            NavigationBarDragDropService.ValidateTargetViewGroup(session, targetViewGroup, out _, out _, out _);

            var targetPatternOwner = target.GetOwningPattern();

            // The check fails if any source does not pass the pattern test against the target's
            // owning pattern. The error key then depends on whether the target has an owning
            // pattern at all.
            if (GetNotValidElements(actualSourceElements, e => IsValidPatternOrNotPatternElement(targetPatternOwner, e)).Count > 0)
            {
                var locKey = targetPatternOwner is not null
                    ? "InStepWorkspaceClipboard__Error_CannotInsertNotContextPatternElements"
                    : "InStepWorkspaceClipboard__Error_CannotInsertPatternElements";

                return new ErrorResultViewData { ErrorMessage = GetFormattedErrorMessage(locKey) };
            }

            // When the target is a pattern-owned ViewGroup, sources that are themselves owned by a
            // ViewGroup are rejected.
            if (targetPatternOwner is not null && targetViewGroup is not null)
            {
                if (actualSourceElements.Where(e => e.Owner is ViewGroup).Any())
                {
                    return new ErrorResultViewData { ErrorMessage = GetFormattedErrorMessage("InStepWorkspaceClipboard__Error_CannotCopyOrMoveViewGroupPatternElements") };
                }
            }

            // Each source must be either an accepted view group reference item or one of the view
            // group item types.
            var notValidNestedSources = GetNotValidElements(
                actualSourceElements,
                e => NavigationBarDragDropService.IsAcceptedViewGroupReferenceItem(e) || this.IsViewGroupItem(e));

            if (notValidNestedSources.Count > 0)
            {
                // Stereotype names are de-duplicated when joined. For example, rejected sources
                // with stereotypes A, A and B yield "A, B".
                var invalidStereoTypes = notValidNestedSources.Select(e => e.StereoType.Name);
                var formatKey = isMove
                    ? "ClipboardService_Exceptions_InvalidStereoTypesForMoveFormat"
                    : "ClipboardService_Exceptions_InvalidStereoTypesForCopyFormat";

                var targetStereoType = targetViewGroup.StereoType.Name;
                // With the example above and a target stereotype T, the message reads
                // "_MESSAGE_|formatKey|A, B|T".
                return new ErrorResultViewData()
                {
                    ErrorMessage = "_MESSAGE_|"
                                   + formatKey + "|"
                                   + string.Join(", ", invalidStereoTypes.Distinct()) + "|"
                                   + targetStereoType,
                };
            }

            // At this point every source has passed the checks above, so all of them are treated
            // as valid.
            var validSources = actualSourceElements.ToList();

            return new ClipboardValidationResultViewData
            {
                ConfirmCaptionKey = GetConfirmCaptionKey(validSources.Count > 1, isMove),
                ConfirmQuestionKey = GetConfirmQuestionKey(target, validSources, isMove),
                ValidClipboardElements = ViewDataServiceFactory.QueryViewDataCollection<SimpleElementViewData>(session, validSources, 0),
            };
        }

        /// <inheritdoc />
        protected override string GetConfirmCaptionKey(bool isMultiple, bool isMove)
        {
            // The isMove flag is ignored here. Several items give
            // "NavigationBarClipboard_InsertMultiple_ConfirmCaption", and one item gives
            // "NavigationBarClipboard_Insert_ConfirmCaption".
            var plural = isMultiple ? "Multiple" : string.Empty;
            return $"NavigationBarClipboard_Insert{plural}_ConfirmCaption";
        }

        /// <inheritdoc />
        protected override string GetConfirmQuestionKey(IElement target, IEnumerable<IElement> validEntities, bool isMove)
        {
            var isMultiple = validEntities.Count() > 1;
            // Despite its name, this holds the names of all valid entities, not just the first.
            var firstName = validEntities.Select(e => e.Name).ToList();

            string GetElementNames()
            {
                // Truncates the list to ten names and appends a "[…]" marker. For example, twelve
                // names become eleven entries.
                if (firstName.Count() > 10)
                {
                    firstName = firstName.Take(10).ToList();
                    firstName.Add("[…]");
                }

                // Leaves a blank line after the question, then lists one name per line.
                return Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, firstName);
            }

            if (isMultiple)
            {
                // Interpolation runs left to right, so the count is taken before GetElementNames
                // truncates the list. With twelve items the message says 12 and lists ten names
                // plus "[…]".
                return $"_MESSAGE_|NavigationBarClipboard_InsertMultiple_ConfirmQuestion|{firstName.Count()}|{GetQuotedName(target.Name)}|{GetElementNames()}";
            }

            // If the list is empty, FirstOrDefault gives null, which interpolates as an empty
            // name, giving "''".
            return $"_MESSAGE_|NavigationBarClipboard_Insert_ConfirmQuestion|{GetQuotedName(firstName.FirstOrDefault())}|{GetQuotedName(target.Name)}";
        }

        private static string GetQuotedName(string simpleName)
        {
            return $"'{simpleName}'";
        }

        private bool IsViewGroupItem(object entity)
        {
            // Takes the subtype name from the first interface the entity implements, checked in
            // order: domain element, diagram element, then domain dependency. Otherwise it uses
            // the CLR full type name. The result is matched against the same type list that the
            // copy split uses.
            var subtypeName = string.Empty;
            if (entity is IDomainElement domainElement)
            {
                subtypeName = domainElement.SubtypeName;
            }
            else if (entity is IDiagramElement diagramElement)
            {
                subtypeName = diagramElement.SubtypeName;
            }
            else if (entity is IDomainDependency domainDependency)
            {
                subtypeName = domainDependency.SubtypeName;
            }
            else
            {
                subtypeName = entity.GetType().FullName;
            }

            return ValidViewGroupItemTypes.Contains(subtypeName);
        }
    }
}
