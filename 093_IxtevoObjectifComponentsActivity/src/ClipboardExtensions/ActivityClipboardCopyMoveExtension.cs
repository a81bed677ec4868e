/*
 * Checks and then carries out pasting copied or cut clipboard elements onto an activity.
 * IsTargetValidOwnerForClipboardElements runs first. It rejects milestone and non-Activity-kind
 * targets and splits the source entity ids into requirements, requirement references, realize
 * relationships and activities. It then collects error keys for pattern, project and hierarchy
 * violations, or returns a confirmation whose caption and question keys come from the derived
 * ActivityClipboardAction. The execute methods then pick view data by entity type name and hand
 * each group to a model service command, using the same type-name and service constants as the
 * checks.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ClipboardExtensions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  using Ixtevo.Objectif.Components.CoreComponent.CoreServices.ClipboardExtensions;
  using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
  using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
  using Ixtevo.Objectif.Components.EntityComponent.Entities;
  using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
  using Ixtevo.RiaFramework.RiaFilter;
  using Ixtevo.RiaFramework.RiaServices;
  using Ixtevo.RiaFramework.RiaViewData;

  /// <summary>
  /// Serves Activity targets at priority 1; IsValid accepts a context entity only when it is an
  /// Activity.
  /// </summary>
  public class ActivityClipboardCopyMoveExtension : ClipboardExtensionBase<Activity>
  {
    /// <summary>
    /// Service and operation ids for pasted activities; the isCopy flag picks the copy or the move
    /// operation.
    /// </summary>
    private static readonly string ActivityServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityDropService";
    private static readonly string ActivityCopyOperationId = "CopyActivities";
    private static readonly string ActivityMoveOperationId = "MoveActivities";

    /// <summary>
    /// Type names compared with EntityTypeId of clipboard view data and passed to the lookups
    /// during the checks; pasted view data whose type matches none of Activity, Requirement or
    /// ActivityRealizeReqRship reaches no command when executing.
    /// </summary>
    private static readonly string ActivityTypeName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
    private static readonly string RequirementTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
    private static readonly string RequirementReferenceTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
    private static readonly string ActivityRealizeReqRshipTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";

    /// <summary>
    /// Service for realize relationships: it copies or moves existing relationships and adds new
    /// ones for pasted requirements.
    /// </summary>
    private const string ActivityRealizeServiceId = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.ActivityRealizeService";

    /// <summary>
    /// AddRealizeRequirement is called for pasted requirements on both the copy and the move path.
    /// </summary>
    private const string AddRealizeRequirementOperationId = "AddRealizeRequirement";
    private const string MoveRealizeRelationshipOperationId = "MoveRealizeRelationship";
    private const string CopyRealizeRelationshipOperationId = "CopyRealizeRelationship";

    /// <inheritdoc />
    public override int Priority => 1;

    /// <inheritdoc />
    public override ViewData IsTargetValidOwnerForClipboardElements(RiaSession session, IElement target, IDictionary<IElement, IEnumerable<EntityId>> sourceElements, bool isMove)
    {
      // ToList makes a separate list that every lookup below receives and that is checked for
      // remaining entries near the end.
      var sourceEntityIds = sourceElements.Keys.ToList();
      IList<string> errorMessages = new List<string>();
      var validClipboardElements = new List<IElement>();

      var targetActivity = target as Activity;

      // A milestone or non-Activity-kind target ends the check at once with a single error, before
      // any source element is looked at.
      if (targetActivity.IsMilestone())
      {
        return new ErrorResultViewData
        {
          ErrorMessage = GetFormattedErrorMessage("ActivityClipboard_Error_CannotCopyOrMoveToMilestone")
        };
      }

      if (targetActivity.ActivityKind != ActivityKind.Activity)
      {
        return new ErrorResultViewData
        {
          ErrorMessage = GetFormattedErrorMessage("ActivityClipboard_Error_CannotCopyOrMoveToActivityReference")
        };
      }

      // May be null when the target has no owning pattern; it drives the pattern checks and the
      // choice of pattern message below.
      var targetPatternOwner = target.GetOwningPattern();

      var requirements = GetDomainElements(sourceEntityIds, RequirementTypeName, true);
      // Each requirement reference contributes the requirement it points to (ServerElement),
      // deduplicated, so two references to one requirement count once.
      var distinctRequirements = GetDomainDependencies(sourceEntityIds, RequirementReferenceTypeName, true).Select(rr => rr.ServerElement).Distinct().ToList();

      var notValidPatternRequirements = GetNotValidElements(requirements, r => IsValidPatternOrNotPatternElement(targetPatternOwner, r));
      var notValidPatternDistinctRequirements = GetNotValidElements(distinctRequirements, r => IsValidPatternOrNotPatternElement(targetPatternOwner, r));

      // Merges pasted requirements with referenced ones, so a requirement reached both ways counts
      // once for the project check, the valid-element list and the confirmation text.
      var distinctRequirementsAndReferences = requirements.Union(distinctRequirements).Distinct().ToList();
      var notProjectRequirements = GetNotValidElements(distinctRequirementsAndReferences, r => IsElementInHierarchyOf(targetActivity.Project, r));

      // Elements join the valid list even if a check fails; the list is returned only when no
      // error key was collected.
      AddItemsToValidEntities(validClipboardElements, distinctRequirementsAndReferences);

      var realizeReqRships = GetDomainDependencies(sourceEntityIds, ActivityRealizeReqRshipTypeName, true);
      var notValidPatternRealizeReqRshipsInTarget = GetNotValidElements(realizeReqRships, r => IsValidPatternOrNotPatternElement(targetPatternOwner, r));

      AddItemsToValidEntities(validClipboardElements, realizeReqRships);
      // Any pattern mismatch among requirements, references or relationships yields one message: a
      // target inside a pattern reports requirements outside its context, and a target outside any
      // pattern reports pattern requirements.
      if (notValidPatternRequirements.Count > 0 || notValidPatternDistinctRequirements.Count > 0 || notValidPatternRealizeReqRshipsInTarget.Count > 0)
      {
        var messageKey = (targetPatternOwner != null) ? "ActivityClipboard_Error_CannotSheduleNotContextPatternRequirements" : "ActivityClipboard_Error_CannotShedulePatternRequirements";
        AddDistinctMessage(errorMessages, messageKey);
      }

      // Requirements and relationships outside the target activity's project share one
      // external-requirements message.
      var notProjectRealizeReqRships = GetNotValidElements(realizeReqRships, r => IsElementInHierarchyOf(targetActivity.Project, r));
      {
        if ((notProjectRequirements.Count > 0) || (notProjectRealizeReqRships.Count > 0))
        {
          AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotSheduleExternalRequirements");
        }
      }

      // Activities get their own checks (project, kind and, on move, hierarchy), which add to the
      // same error list.
      var activities = GetActivities(sourceEntityIds);
      ValidateActivities(targetActivity, activities, errorMessages, isMove);
      AddItemsToValidEntities(validClipboardElements, activities);

      // Every lookup above received this same list, so any ids still in it here add the generic
      // unsupported-element error.
      if (sourceEntityIds.Count > 0)
      {
        // Else case: The viewdata element is not supported so far
        AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotCopyOrMoveToActivity");
      }

      // AddDistinctMessage keeps each key once; each key is formatted onto its own line, so all
      // failures come back together in one ErrorResultViewData.
      var errorMessageText = new StringBuilder();
      foreach (var errorMessage in errorMessages)
      {
        errorMessageText.AppendLine(GetFormattedErrorMessage(errorMessage));
      }

      if (errorMessageText.Length > 0)
      {
        return new ErrorResultViewData { ErrorMessage = errorMessageText.ToString() };
      }
      else
      {
        // Confirmation: Shedule requirement and realize requirement reference?
        return new ClipboardValidationResultViewData
        {
          ConfirmCaptionKey = GetConfirmCaptionKey(distinctRequirementsAndReferences, realizeReqRships, activities, isMove),
          ConfirmQuestionKey = GetConfirmQuestionKey(target, distinctRequirementsAndReferences, realizeReqRships, activities, isMove),
          ValidClipboardElements = ViewDataServiceFactory.QueryViewDataCollection<SimpleElementViewData>(session, validClipboardElements, 0)
        };
      }
    }

    /// <summary>
    /// Builds Clipboard_{action}[Multiple]_ConfirmCaption. For example, moving two activities gives
    /// action Move and a total count of 2, so the key is Clipboard_MoveMultiple_ConfirmCaption.
    /// With nothing to paste the action is null and the key is empty.
    /// </summary>
    private string GetConfirmCaptionKey(
      IList<IElement> distinctRequirements,
      IList<IDomainDependency> realizeReqRships,
      IList<Activity> activities,
      bool isMove)
    {
      var action = GetActivityClipboardAction(distinctRequirements, realizeReqRships, activities, isMove);

      var isMultiple = GetIsMultiple(distinctRequirements, realizeReqRships, activities);
      if (!action.HasValue)
      {
        return string.Empty;
      }

      string actionName = Enum.GetName(typeof(ActivityClipboardAction), action.Value);
      var actionKey = isMultiple ? actionName + "Multiple" : actionName;
      return $"Clipboard_{actionKey}_ConfirmCaption";
    }

    /// <summary>
    /// Requirement names also include the requirements served by pasted realize relationships,
    /// skipping relationships with no ServerElement. The result is the localization key prefixed
    /// with _MESSAGE_|.
    /// </summary>
    private string GetConfirmQuestionKey(IElement target,
      IList<IElement> distinctRequirements,
      IList<IDomainDependency> realizeReqRships,
      IList<Activity> activities,
      bool isMove)
    {
      var action = GetActivityClipboardAction(distinctRequirements, realizeReqRships, activities, isMove);
      if (!action.HasValue)
      {
        return string.Empty;
      }

      var requirementNames = distinctRequirements.Select(req => req.Name);
      requirementNames = requirementNames.Concat(realizeReqRships.Where(rship => rship.ServerElement != null).Select(rship => rship.ServerElement.Name));

      var activityNames = activities.Select(a => a.Name);

      var isMultiple = GetIsMultiple(distinctRequirements, realizeReqRships, activities);
      var localizationKey = GetLocalizationKey(target.Name, requirementNames, activityNames, isMultiple, action.Value);

      return $"_MESSAGE_|{localizationKey}";
    }
    /// <summary>
    /// Returns a pipe-separated format key followed by its arguments. The Multiple suffix follows
    /// the total count, while the per-list flags choose the argument layout. For example,
    /// CopyAndAssign with activities A1 and A2 and requirement R onto T gives
    /// Clipboard_CopyAndAssignMultiple_SingleReqMultipleAct_ConfirmQuestionWithTargetStringFormat|2|'R'|'T'
    /// plus the two activity names.
    /// </summary>
    private string GetLocalizationKey(string targetName, IEnumerable<string> requirementNames, IEnumerable<string> activityNames, bool isMultiple, ActivityClipboardAction action)
    {
      string GetItemNames(List<string> names)
      {
        // Lists longer than ten are cut to ten and end with an ellipsis entry, so twelve names
        // show ten plus "[…]". Two blank lines set the list apart from the question text.
        if (names.Count() > 10)
        {
          names = names.Take(10).ToList();
          names.Add("[…]");
        }

        return $"{Environment.NewLine}{Environment.NewLine}{string.Join(Environment.NewLine, names)}";
      }
      var localizationValue = Enum.GetName(typeof(ActivityClipboardAction), action);
      if (string.IsNullOrEmpty(localizationValue))
      {
        return null;
      }

      var localizationKey = localizationValue + "Multiple";
      // A list counts as multiple only when the whole selection is multiple and that list has more
      // than one name.
      var isMutlipleActivities = isMultiple && activityNames.Count() > 1;
      var isMultipleRequirements = isMultiple && requirementNames.Count() > 1;

      if (!isMultiple)
      {
        localizationKey = localizationValue;
      }

      // Only combined actions name both kinds, with a Single or Multiple marker for requirements
      // and for activities.
      if (action == ActivityClipboardAction.CopyAndAssign ||
            action == ActivityClipboardAction.MoveAndAssign)
      {
        var reqKey = isMultipleRequirements ? "Multiple" : "Single";
        var actKey = isMutlipleActivities ? "Multiple" : "Single";
        localizationKey = $"{localizationKey}_{reqKey}Req{actKey}Act";
      }

      var localizationString = $"Clipboard_{localizationKey}_ConfirmQuestionWithTargetStringFormat";

      string GetLocalizationKeyForSingleElement()
      {
        // With one element, the single name comes from the requirements if there are any,
        // otherwise from the activities.
        var firstName = requirementNames.Any() ? requirementNames.FirstOrDefault() : activityNames.FirstOrDefault();
        return $"{localizationString}|{GetQuotedName(firstName)}|{GetQuotedName(targetName)}";
      }

      string GetLocalizationKeyForMultipleElements()
      {
        // When both lists are multiple, both counts are given and the item list shows activity
        // names before requirement names.
        if (isMultipleRequirements & isMutlipleActivities)
        {
          var allElements = activityNames.Concat(requirementNames);
          return $"{localizationString}|{activityNames.Count()}|{requirementNames.Count()}|{GetQuotedName(targetName)}|{GetItemNames(allElements.ToList())}";
        }
        else if (isMutlipleActivities)
        {
          // Plain copy or move lists only activities; the and-assign variants also quote the
          // single requirement.
          if (action == ActivityClipboardAction.Copy || action == ActivityClipboardAction.Move)
            return $"{localizationString}|{activityNames.Count()}|{GetQuotedName(targetName)}|{GetItemNames(activityNames.ToList())}";
          else
            return $"{localizationString}|{activityNames.Count()}|{GetQuotedName(requirementNames.FirstOrDefault())}|{GetQuotedName(targetName)}|{GetItemNames(activityNames.ToList())}";
        }
        else if (isMultipleRequirements)
        {
          // Assign lists only requirements; the and-assign variants quote the single activity
          // first.
          if (action == ActivityClipboardAction.Assign)
            return $"{localizationString}|{requirementNames.Count()}|{GetQuotedName(targetName)}|{GetItemNames(requirementNames.ToList())}";
          else
            return $"{localizationString}|{GetQuotedName(activityNames.FirstOrDefault())}|{requirementNames.Count()}|{GetQuotedName(targetName)}|{GetItemNames(requirementNames.ToList())}";
        }
        else
          return $"{localizationString}|{GetQuotedName(activityNames.FirstOrDefault())}|{GetQuotedName(requirementNames.FirstOrDefault())}|{GetQuotedName(targetName)}";
      }

      if (isMultiple)
      {
        return GetLocalizationKeyForMultipleElements();
      }

      return GetLocalizationKeyForSingleElement();
    }

    /// <summary>
    /// Activities together with requirements or relationships give MoveAndAssign or CopyAndAssign,
    /// activities alone give Move or Copy, and requirements or relationships alone give Assign
    /// whatever isMove is. An empty selection gives null.
    /// </summary>
    private ActivityClipboardAction? GetActivityClipboardAction(IList<IElement> distinctRequirements, IList<IDomainDependency> realizeReqRships, IList<Activity> activities, bool isMove)
    {
      if (distinctRequirements.Any() || realizeReqRships.Any())
      {
        if (activities.Any())
        {
          return isMove ? ActivityClipboardAction.MoveAndAssign : ActivityClipboardAction.CopyAndAssign;
        }
      }

      if (activities.Any())
      {
        return isMove ? ActivityClipboardAction.Move : ActivityClipboardAction.Copy;
      }

      if (distinctRequirements.Any() || realizeReqRships.Any())
      {
        return ActivityClipboardAction.Assign;
      }

      return null;
    }

    private static string GetQuotedName(string simpleName)
    {
      return $"'{simpleName}'";
    }

    private bool GetIsMultiple(
       IList<IElement> distinctRequirements,
      IList<IDomainDependency> realizeReqRships,
       IList<Activity> activities)
    {
      // Relationships count even without a ServerElement; for example, one activity plus one
      // relationship gives 2, which is multiple.
      return distinctRequirements.Count + realizeReqRships.Count + activities.Count > 1;
    }

    /// <inheritdoc />
    public override ViewData ExecuteCopyForClipboardElements(RiaSession session, IElement clipboardTarget, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
    {
      // Activities are copied first, then realize relationships, then new realize relationships
      // are added for pasted requirements; each step does nothing when no view data of its type is
      // present. Returns null.
      var targetActivity = clipboardTarget as Activity;

      ProcessCopyOrMoveOfActivities(session, targetActivity, clipboardViewDatas, filter, true);
      ProcessCopyOrMoveOfActivityRealizeRelationships(session, targetActivity, clipboardViewDatas, filter, true);
      ProcessAddOfActivityRealizeRelationships(session, targetActivity, clipboardViewDatas, filter);
      return null;
    }

    /// <inheritdoc />
    public override ViewData ExecuteMoveForClipboardElements(RiaSession session, IElement clipboardTarget, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
    {
      // Same order as copy, but activities and relationships use the move operations while pasted
      // requirements still go through AddRealizeRequirement.
      var targetActivity = clipboardTarget as Activity;

      ProcessCopyOrMoveOfActivities(session, targetActivity, clipboardViewDatas, filter, false);
      ProcessCopyOrMoveOfActivityRealizeRelationships(session, targetActivity, clipboardViewDatas, filter, false);
      ProcessAddOfActivityRealizeRelationships(session, targetActivity, clipboardViewDatas, filter);
      return null;
    }

    /// <inheritdoc />
    public override bool IsValid(RiaSession session, object contextEntity)
    {
      return contextEntity is Activity;
    }

    /// <summary>
    /// Takes the Activity instances from the source elements and passes them with the source list
    /// to GetEntities.
    /// </summary>
    private static IList<Activity> GetActivities(IList<IElement> sourceElements)
    {
      IList<Activity> activities = sourceElements.OfType<Activity>().ToList();
      return GetEntities(sourceElements, activities, true);
    }

    private static void ProcessCopyOrMoveOfActivities(RiaSession session, Activity targetActivity, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter, bool isCopy)
    {
      // View data with no EntityId fails the comparison through the null-conditional and is
      // skipped; with no match, no command is run.
      var activityViewModels = clipboardViewDatas.Where(vd => vd.EntityId?.EntityTypeId == ActivityTypeName);
      if (!activityViewModels.Any())
      {
        return;
      }

      ModelServiceFactory.ExecuteCommand(session, ActivityServiceId, isCopy ? ActivityCopyOperationId : ActivityMoveOperationId, targetActivity, activityViewModels, filter);
    }

    private static void ProcessCopyOrMoveOfActivityRealizeRelationships(RiaSession session, Activity targetActivity, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter, bool isCopy)
    {
      var activityRealizeReqRshipViewModels = clipboardViewDatas.Where(vd => vd.EntityId?.EntityTypeId == ActivityRealizeReqRshipTypeName);
      if (!activityRealizeReqRshipViewModels.Any())
      {
        return;
      }

      ModelServiceFactory.ExecuteCommand(session, ActivityRealizeServiceId, isCopy ? CopyRealizeRelationshipOperationId : MoveRealizeRelationshipOperationId, targetActivity, activityRealizeReqRshipViewModels, filter);
    }

    private static void ProcessAddOfActivityRealizeRelationships(RiaSession session, Activity targetActivity, IEnumerable<ViewData> clipboardViewDatas, IEnumerable<Filter> filter)
    {
      var requirementViewModels = clipboardViewDatas.Where(vd => vd.EntityId?.EntityTypeId == RequirementTypeName);
      if (!requirementViewModels.Any())
      {
        return;
      }

      ModelServiceFactory.ExecuteCommand(session, ActivityRealizeServiceId, AddRealizeRequirementOperationId, targetActivity, requirementViewModels, filter);
    }

    /// <summary>
    /// Records error keys only and returns nothing, so all activity checks run and add their
    /// messages side by side.
    /// </summary>
    private void ValidateActivities(Activity targetActivity, IList<Activity> activities, IList<string> errorMessages, bool isMove)
    {
      if (activities.Count == 0)
      {
        return;
      }

      // Activities are compared with the target by project id.
      var notOwnedActivities = GetNotValidElements(activities, a => a.Project.Id == targetActivity.Project.Id);
      if (notOwnedActivities.Count > 0)
      {
        AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotCopyOrMoveExternalActivities");
      }

      // Any pasted activity whose kind is not Activity adds the references message.
      var actualActivities = GetNotValidElements(activities, a => a.ActivityKind == ActivityKind.Activity);
      if (actualActivities.Count > 0)
      {
        AddDistinctMessage(errorMessages, "ActivityClipboard_Error_CannotCopyOrMoveActivityReferences");
      }

      if (!isMove)
      {
        return;
      }

      // Only a move checks hierarchy. The predicate fails for an activity when
      // IsElementInHierarchyOf(activity, targetActivity) holds; one such activity picks the
      // singular key and several pick the plural.
      var invalidActivities = GetNotValidElements(activities, a => !IsElementInHierarchyOf(a, targetActivity));
      if (invalidActivities.Count > 0)
      {
        var errorKey = invalidActivities.Count > 1 ? "ActivityClipboard_Error_CannotMoveActivities" : "ActivityClipboard_Error_CannotMoveActivity";
        AddDistinctMessage(errorMessages, errorKey);
      }
    }

  }
}
