/*
 * Lets activities be pasted into a Pattern as copies only. Validation throws for moves. It
 * collects the Activity elements, checks that they belong to the target's project and are of kind
 * Activity, and returns either the joined error texts or a confirmation result. That result
 * carries caption and question keys and the accepted elements. Executing a copy keeps only the
 * view datas whose entity type is Activity and passes them to a named command on the activity
 * service; executing a move does nothing.
 */
#region Using Directives

using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

#endregion
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ClipboardExtensions
{
    public class PatternClipboardCopyMoveExtension : ClipboardExtensionBase<Pattern>
    {
        /// <summary>
        /// Service and operation identifiers passed to ModelServiceFactory.ExecuteCommand when the
        /// copy runs.
        /// </summary>
        private static readonly string ActivityServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
        private static readonly string ActivityCopyOperationId = "CopyActivities";
        /// <summary>
        /// Compared with each view data's EntityTypeId to pick out activities at execution time.
        /// </summary>
        private static readonly string ActivityTypeName = typeof(Activity).FullName;

        public override int Priority { get { return 1; } }

        /// <summary>
        /// Only the target instance is checked; targetParentType plays no part.
        /// </summary>
        public override bool CanBeTargetForCopyOrMove(IElement targetParent, Type targetParentType)
        {
            return targetParent is Pattern;
        }

        public override ViewData IsTargetValidOwnerForClipboardElements(RiaSession session, IElement target, IDictionary<IElement, IEnumerable<EntityId>> sourceElements, bool isMove)
        {
            // ToList makes a separate list, so the base-class helpers below work on this copy and
            // not on the dictionary keys.
            var sourceElementList = sourceElements.Keys.ToList();
            IList<string> errorMessages = new List<string>();
            IList<IElement> validClipboardElements = new List<IElement>();

            var writablePattern = target as Pattern;

            if (isMove)
            {
                // A move is rejected by throwing the formatted message rather than by returning an
                // ErrorResultViewData.
                throw new Exception(GetFormattedErrorMessage("ActivityClipboard_Error_CannotMoveToPattern"));
            }

            var activities = GetActivities(sourceElementList);

            ValidateActivities(writablePattern, activities, errorMessages);

            AddItemsToValidEntities(validClipboardElements, activities);

            // If sourceElementList still holds entries after GetActivities has been called with
            // it, the CannotCopyToPattern message is added.
            if (sourceElementList.Count > 0)
            {
                AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotCopyToPattern");
            }

            // The collected entries are message keys; each is formatted on its own line, and any
            // error skips the confirmation result entirely.
            var errorBuilder = new StringBuilder();
            foreach (var errorMessage in errorMessages)
            {
                errorBuilder.AppendLine(GetFormattedErrorMessage(errorMessage));
            }
            if (errorBuilder.Length > 0)
            {
                return new ErrorResultViewData { ErrorMessage = errorBuilder.ToString() };
            }

            return new ClipboardValidationResultViewData
            {
                ConfirmCaptionKey = GetConfirmCaptionKey(activities),
                ConfirmQuestionKey = GetConfirmQuestionKey(target, activities),
                ValidClipboardElements =
                    ViewDataServiceFactory.QueryViewDataCollection<SimpleElementViewData>(session, validClipboardElements, 0)
            };
        }

        /// <summary>
        /// The action is fixed to Copy, so two activities give
        /// "Clipboard_CopyMultiple_ConfirmCaption" and one or zero give
        /// "Clipboard_Copy_ConfirmCaption".
        /// </summary>
        private string GetConfirmCaptionKey(IList<Activity> activities)
        {
            ActivityClipboardAction? action = ActivityClipboardAction.Copy;
            bool isMultiple = activities.Count > 1;
            string prefix = Enum.GetName(typeof(ActivityClipboardAction), action.Value);
            string actionString = isMultiple ? prefix + "Multiple" : prefix;
            return "Clipboard_" + actionString + "_ConfirmCaption";
        }

        private string GetConfirmQuestionKey(IElement target, IList<Activity> activities)
        {
            ActivityClipboardAction? action = ActivityClipboardAction.Copy;
            var activityNames = activities.Select(a => a.Name).ToList();
            var isMultiple = activities.Count > 1;

            string localizationKey = GetLocalizationKey(target.Name, activityNames, isMultiple, action.Value);
            // If GetLocalizationKey returns null, the result is just "_MESSAGE_|".
            return "_MESSAGE_|" + localizationKey;
        }

        private string GetLocalizationKey(string targetName, IList<string> activityNames, bool isMultiple, ActivityClipboardAction action)
        {
            string GetItemNames(List<string> names)
            {
                // Long lists are cut to ten names plus a "[…]" line, so twelve names produce
                // eleven lines. Two leading newlines separate the list from the sentence.
                if (names.Count > 10)
                {
                    names = names.Take(10).ToList();
                    names.Add("[…]");
                }
                return Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, names);
            }

            string prefix = Enum.GetName(typeof(ActivityClipboardAction), action);
            // An action value without an enum name yields null instead of a key.
            if (string.IsNullOrEmpty(prefix)) return null;

            var actionString = isMultiple ? prefix + "Multiple" : prefix;
            var localizationKey = "Clipboard_" + actionString + "_ConfirmQuestionWithTargetStringFormat";
            if (isMultiple)
            {
                // For three activities A, B, C and target P this gives the multiple key, then
                // "|3|'P'|", then two newlines and the names one per line. ToList hands
                // GetItemNames a copy, so appending "[…]" leaves the caller's list untouched.
                return string.Format("{0}|{1}|{2}|{3}", localizationKey, activityNames.Count, GetQuotedName(targetName), GetItemNames(activityNames.ToList()));
            }
            // With no activities, FirstOrDefault gives null, which GetQuotedName turns into "''".
            return localizationKey + "|" + GetQuotedName(activityNames.FirstOrDefault()) + "|" + GetQuotedName(targetName);
        }

        private static string GetQuotedName(string simpleName)
        {
            // A null name concatenates as empty, giving "''".
            return "'" + simpleName + "'";
        }

        public override ViewData ExecuteCopyForClipboardElements(RiaSession session, IElement clipboardTarget, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            // The as-cast yields null when the target is not a Pattern, and that null is passed on
            // to the command.
            var writablePattern = clipboardTarget as Pattern;
            // The query is deferred; view datas without an EntityId drop out through the
            // null-conditional access.
            var activityViewDatas = clipboardViewDatas
                .Where(viewData => viewData.EntityId?.EntityTypeId == ActivityTypeName);


            // With no activities, the service is not called at all. Both paths return null.
            if (!activityViewDatas.Any())
            {
                return null;
            }

            ModelServiceFactory.ExecuteCommand(session, ActivityServiceId, ActivityCopyOperationId, writablePattern, activityViewDatas, filter);
            return null;
        }

        /// <summary>
        /// Moves end earlier with the exception thrown during validation, so this returns null
        /// without acting.
        /// </summary>
        public override ViewData ExecuteMoveForClipboardElements(RiaSession session, IElement clipboardTarget, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
        {
            return null;
        }

        public override bool IsValid(RiaSession session, object contextEntity)
        {
            return contextEntity is Pattern;
        }

        private static IList<Activity> GetActivities(IList<IElement> sourceElements)
        {
            // OfType selects the Activity elements, which are passed together with the full source
            // list to the base GetEntities.
            var activities = sourceElements.OfType<Activity>().ToList();
            return GetEntities(sourceElements, activities, true);
        }

        private void ValidateActivities(Pattern targetPattern, IList<Activity> activities, IList<string> errorMessages)
        {
            // An empty list returns before GetElementContext is called on the target.
            if (activities.Count == 0)
            {
                return;
            }

            var context = targetPattern.GetElementContext();

            // Activities whose project Id differs from the target pattern's context Id are
            // reported. AddDistinctMessage adds each key once, however many activities fail.
            if (GetNotValidElements(activities, a => a.Project.Id == context.Id).Count > 0)
            {
                AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotCopyOrMoveExternalActivities");
            }

            // Only activities of kind Activity can be pasted; any other kind is reported as an
            // activity reference.
            if (GetNotValidElements(activities, a=>a.ActivityKind == ActivityKind.Activity).Count > 0)
            {
                AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotCopyOrMoveActivityReferences");
            }
        }
    }
}
