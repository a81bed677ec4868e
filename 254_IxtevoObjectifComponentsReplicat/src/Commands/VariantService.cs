/*
 * Runs the interactive merge flows that carry changes between an element and its variant, its
 * original or its template. Each public method starts a read-write conversation and asks the
 * replication service, addressed by string operation ids, for a conflict browser listing the
 * differences. It shows that browser as a dialog, and on confirmation runs the matching update
 * operation in the same conversation and commits. A cancelled dialog rolls the conversation back,
 * and an exception rolls it back and is reported through the output and error providers.
 * UpdateVariant first lets the user pick the target variant, and UpdateFromTemplate first lets the
 * user pick a template revision. ExpandAllChildren uses reflection to open the tree in the variant
 * selection dialogs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationConstants;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using log4net;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands
{
  /// <summary>
  /// Stateless helper: every method is static and works only on its arguments and the shared
  /// framework services, so calls do not depend on each other's order.
  /// </summary>
  internal static class VariantService
  {
    #region Ids
    /// <summary>
    /// Service key passed to every ExecuteOperation call in this class except the template revision
    /// query in UpdateFromTemplate, which names a different service directly.
    /// </summary>
    private static string ModelServiceId { get { return "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService"; } }
    /// <summary>
    /// Used by both selection helpers; the returned browser is cast to
    /// SelectProjectElementBrowserViewModel for activities and to SelectElementDialogModel
    /// otherwise.
    /// </summary>
    private static string GetVariantsBrowserOperationId { get { return "GetVariantsBrowser"; } }
    /// <summary>
    /// The ShowDifferences operations build the ConflictBrowserViewModel that is shown to the user,
    /// and each is paired with an Update operation that applies the confirmed browser.
    /// </summary>
    private static string ShowDifferencesFromOriginalToVariantOperationId { get { return "ShowDifferencesFromOriginalToVariant"; } }
    /// <summary>
    /// Applies a confirmed browser whose ImportType is VariantFromOriginal; UpdateVariant and both
    /// UpdateFromOriginal overloads end with this operation.
    /// </summary>
    private static string UpdateVariantFromXmiStreamOperationId { get { return "UpdateVariantFromXmiStream"; } }
    /// <summary>
    /// Pairs with ShowDifferencesFromTemplateToContextProject in UpdateFromTemplate.
    /// </summary>
    private static string UpdateProjectFromTemplateXmiStreamOperationId { get { return "UpdateProjectFromTemplateXmiStream"; } }
    /// <summary>
    /// Pairs with ShowDifferencesFromTemplateToContextOrganization in
    /// UpdateOrganizationFromTemplate.
    /// </summary>
    private static string UpdateOrganizationFromTemplateXmiStreamOperationId { get { return "UpdateOrganizationFromTemplateXmiStream"; } }
    /// <summary>
    /// Applies a confirmed browser whose ImportType is OriginalFromVariant; both UpdateOriginal
    /// overloads end with this operation.
    /// </summary>
    private static string UpdateOriginalFromXmiStreamOperationId { get { return "UpdateOriginalFromXmiStream"; } }
    private static string ShowDifferencesFromVariantToOriginalOperationId { get { return "ShowDifferencesFromVariantToOriginal"; } }
    /// <summary>
    /// Used by UpdateFromOriginal, which passes the variant as the context model, whereas
    /// UpdateVariant passes the original and uses ShowDifferencesFromOriginalToVariant.
    /// </summary>
    private static string ShowDifferencesFromOriginalToContextVariantOperationId { get { return "ShowDifferencesFromOriginalToContextVariant"; } }
    private static string ShowDifferencesFromTemplateToContextProjectOperationId { get { return "ShowDifferencesFromTemplateToContextProject"; } }
    private static string ShowDifferencesFromTemplateToContextOrganizationOperationId { get { return "ShowDifferencesFromTemplateToContextOrganization"; } }
    #endregion

    #region Methods

    /// <summary>
    /// Pushes changes from the original into a variant that the user picks first; filters are used
    /// only to build the selection dialog, and the difference query itself receives an empty filter
    /// array.
    /// </summary>
    internal static void UpdateVariant(ViewModel originalEntityViewModel, EntityId devianceContextEntityId, IList<Filter> filters, object contextView)
    {
      // Runs before the try block, so an exception thrown while building or showing the selection
      // dialog reaches the caller instead of the error provider.
      var variantEntity = GetElementVariantToUpdate(originalEntityViewModel, devianceContextEntityId, filters, contextView);
      
      // Null means the selection dialog was cancelled or nothing was selected; no conversation has
      // been started yet, so there is nothing to roll back.
      if (variantEntity == null) return;

      ConflictBrowserViewModel browserViewModel = null;

      // Started outside the try block, so a failure here propagates to the caller; every later
      // exit inside the try either commits, rolls back or reaches the catch.
      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_CollectDifferences"));
        // The wait cursor covers only the server round trip; it is reset before the dialog opens
        // so the user does not interact under a wait cursor, and the finally block resets it again
        // for the failure paths.
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // Arguments are the context model, the deviance context id, a one-element list holding the
        // chosen variant, no filters, an empty list, false and the open conversation; a result of
        // another type throws InvalidCastException, which the catch block handles with a rollback.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromOriginalToVariantOperationId,
                                                                                       originalEntityViewModel,
                                                                                       devianceContextEntityId,
                                                                                       new List<ViewModel> { variantEntity },
                                                                                       new Filter[]{},
                                                                                       new List<ViewModel>{},
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        // A null browser means there are no differences; the conversation is committed rather than
        // rolled back, and the note is appended to the collecting-differences output line, after
        // which the finally block still resets the cursor.
        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_NoDifferences"));
          return;
        }

        // Completes the output line written before the query, so it reads as collecting
        // differences followed by succeeded.
        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        // Tells the browser and the later update operation which direction is being merged; the
        // conversation is attached so work done through the dialog belongs to the same unit that
        // is committed or rolled back below.
        browserViewModel.ImportType = ImportType.VariantFromOriginal;
        browserViewModel.Conversation = conversation;
        // True means the user confirmed the merge; any other outcome takes the rollback branch.
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          // The confirmed browser is passed both as the context model and as the first argument,
          // so the update reads the user's choices from it; it runs in the same conversation as
          // the difference query.
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateVariantFromXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          // Commits only after the update returns; if it throws, control skips this commit and the
          // catch block rolls the conversation back.
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          // Cancelling discards everything done in the conversation, including the difference
          // query.
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        // Guards the rollback so a null conversation does not cause a second exception inside the
        // catch block.
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        // Appends the failure to the last output line, which is whichever of the collecting or
        // merging messages was written most recently, and flags it as an error.
        OutputProvider.Instance.AddToLastMessage(MessageType.Error, LocalizationService.Localize("OutputProvider_Failed"));
        // Only the exception message is kept; the second argument to GeneralError is empty.
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        // Runs on every exit, including the no-differences return, so a wait cursor set before a
        // failure is always cleared; the browser is removed from the factory whether the merge was
        // confirmed, cancelled or failed.
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      
    }

    /// <summary>
    /// Chooses the selection dialog by an exact, case-sensitive comparison of the type id string;
    /// for example an id equal to the Activity entity type goes to the project element browser, and
    /// any other id, including one differing only in case, goes to the generic element dialog.
    /// </summary>
    private static ViewModel GetElementVariantToUpdate(ViewModel contextViewModel, EntityId devianceContextEntityId, IEnumerable<Filter> filters, object contextView)
    {
      if (devianceContextEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
      {
        return GetElementVariantToUpdateForActivity(contextViewModel, devianceContextEntityId, filters, contextView);
      }
      else
      {
        return GetElementVariantToUpdateForNonActivity(contextViewModel, devianceContextEntityId, filters, contextView);
      }
    }

    /// <summary>
    /// Builds the variant selection browser for activities, shows it, and returns the selected
    /// element or null on cancel; exceptions are not caught here and pass up to UpdateVariant's
    /// caller.
    /// </summary>
    private static ViewModel GetElementVariantToUpdateForActivity(ViewModel contextViewModel, EntityId devianceContextEntityId, IEnumerable<Filter> filters, object contextView)
    {
      SelectProjectElementBrowserViewModel browserViewModel = null;
      ViewModel variantEntity = null;
      try
      {
        // The context model is passed twice, once as the operation's context and once as a further
        // argument; ToArray copies the filters, so a null filter sequence throws here before the
        // service is called.
        browserViewModel = (SelectProjectElementBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                                   GetVariantsBrowserOperationId,
                                                                                                   contextViewModel,
                                                                                                   devianceContextEntityId,
                                                                                                   contextViewModel,
                                                                                                   filters.ToArray(),
                                                                                                   new List<ViewModel>(),
                                                                                                   false);

        // Configured before the dialog is shown, so these settings are in effect for the whole
        // selection.
        browserViewModel.IsResetDisabled = true;
        browserViewModel.RequiredAccessKind = AccessKind.Write;
        // Passing true leaves the root node's own IsExpanded untouched and expands only its
        // descendants.
        ExpandAllChildren(browserViewModel, true);

        // On cancel the method returns null, which makes UpdateVariant stop before starting a
        // conversation.
        if (!ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
          return variantEntity;
        }
        // Whatever SelectedElement holds is returned as is; a null value is treated by
        // UpdateVariant the same as a cancel.
        variantEntity = browserViewModel.SelectedElement;
      }
      finally
      {
        // Removes the browser on every path, including an exception from ShowDialog or a failed
        // cast, as long as the browser was assigned.
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      return variantEntity;
    }

    /// <summary>
    /// Same flow as the activity variant, but the service result is cast to
    /// SelectElementDialogModel, so an activity-style browser returned here would throw
    /// InvalidCastException.
    /// </summary>
    private static ViewModel GetElementVariantToUpdateForNonActivity(ViewModel contextViewModel, EntityId devianceContextEntityId, IEnumerable<Filter> filters, object contextView)
    {
      SelectElementDialogModel browserViewModel = null;
      ViewModel variantEntity = null;
      try
      {
        browserViewModel = (SelectElementDialogModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                        GetVariantsBrowserOperationId,
                                                                                        contextViewModel,
                                                                                        devianceContextEntityId,
                                                                                        contextViewModel,
                                                                                        filters.ToArray(),
                                                                                        new List<ViewModel>(),
                                                                                        false);

        browserViewModel.IsResetDisabled = true;
        browserViewModel.RequiredAccessKind = AccessKind.Write;
        ExpandAllChildren(browserViewModel, true);

        if (!ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
          return variantEntity;
        }
        variantEntity = browserViewModel.SelectedElement;
      }
      finally
      {
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      return variantEntity;
    }

    /// <summary>
    /// Pushes changes from a variant back into its original, using the deviance context id to scope
    /// the difference query; the flow matches UpdateVariant without the selection step.
    /// </summary>
    internal static void UpdateOriginal(ViewModel variantEntity, EntityId devianceContextEntityId, object contextView)
    {
      ConflictBrowserViewModel browserViewModel = null;

      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToOriginal_CollectDifferences"));
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // The variant is both the context model and the single element in the list, and the result
        // is marked OriginalFromVariant before it is shown.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromVariantToOriginalOperationId,
                                                                                       variantEntity,
                                                                                       devianceContextEntityId,
                                                                                       new List<ViewModel> { variantEntity },
                                                                                       new Filter[] { },
                                                                                       new List<ViewModel> { },
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        // No differences: commit, note it on the output line and return; the finally block still
        // resets the cursor.
        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToOriginal_NoDifferences"));
          return;
        }

        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        // This direction marker must match UpdateOriginalFromXmiStream, which is the operation run
        // on confirmation.
        browserViewModel.ImportType = ImportType.OriginalFromVariant;
        browserViewModel.Conversation = conversation;
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToOriginal_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateOriginalFromXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          // Commit follows the update in the same conversation; a failure in the update reaches
          // the catch block and rolls back instead.
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          // Cancel path: the difference query is discarded with the rest of the conversation.
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        OutputProvider.Instance.AddToLastMessage(MessageType.Error, LocalizationService.Localize("OutputProvider_Failed"));
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
    }

    /// <summary>
    /// Overload without a deviance context id: the difference query receives seven arguments
    /// instead of eight, with no EntityId between the context model and the element list; the rest
    /// of the flow is the same as the other UpdateOriginal.
    /// </summary>
    internal static void UpdateOriginal(ViewModel variantEntity, object contextView)
    {
      ConflictBrowserViewModel browserViewModel = null;

      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToOriginal_CollectDifferences"));
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // Same operation id as the overload above but a shorter argument list, so the service call
        // is resolved with one argument fewer.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromVariantToOriginalOperationId,
                                                                                       variantEntity,
                                                                                       new List<ViewModel> { variantEntity },
                                                                                       new Filter[] { },
                                                                                       new List<ViewModel> { },
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToOriginal_NoDifferences"));
          return;
        }

        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        browserViewModel.ImportType = ImportType.OriginalFromVariant;
        browserViewModel.Conversation = conversation;
        // Confirm applies the merge and commits; cancel rolls back; either way the finally block
        // removes the browser.
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToOriginal_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateOriginalFromXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        OutputProvider.Instance.AddToLastMessage(MessageType.Error, LocalizationService.Localize("OutputProvider_Failed"));
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
    }

    /// <summary>
    /// Pulls changes from the original into the given variant, starting from the variant itself
    /// rather than from a selection dialog; the result is applied with UpdateVariantFromXmiStream,
    /// the same operation UpdateVariant uses.
    /// </summary>
    internal static void UpdateFromOriginal(ViewModel variantEntity, EntityId devianceContextEntityId, object contextView)
    {
      ConflictBrowserViewModel browserViewModel = null;

      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_CollectDifferences"));
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // The variant is the context model and the only list element, and the deviance context id
        // scopes the comparison.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromOriginalToContextVariantOperationId,
                                                                                       variantEntity,
                                                                                       devianceContextEntityId,
                                                                                       new List<ViewModel> { variantEntity },
                                                                                       new Filter[] { },
                                                                                       new List<ViewModel> { },
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        // Nothing to merge: the conversation is committed and the run ends with a no-differences
        // note on the output line.
        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_NoDifferences"));
          return;
        }

        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        // Marked VariantFromOriginal, matching the update operation run after confirmation.
        browserViewModel.ImportType = ImportType.VariantFromOriginal;
        browserViewModel.Conversation = conversation;
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateVariantFromXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          // Committed only after the update call returns normally.
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        OutputProvider.Instance.AddToLastMessage(MessageType.Error, LocalizationService.Localize("OutputProvider_Failed"));
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
    }

    /// <summary>
    /// Overload without a deviance context id; like the second UpdateOriginal, it drops the
    /// EntityId argument from the difference query and otherwise runs the same flow.
    /// </summary>
    internal static void UpdateFromOriginal(ViewModel variantEntity, object contextView)
    {
      ConflictBrowserViewModel browserViewModel = null;

      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_CollectDifferences"));
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // Seven arguments: context model, element list, empty filters, empty list, false and the
        // conversation.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromOriginalToContextVariantOperationId,
                                                                                       variantEntity,
                                                                                       new List<ViewModel> { variantEntity },
                                                                                       new Filter[] { },
                                                                                       new List<ViewModel> { },
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_NoDifferences"));
          return;
        }

        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        browserViewModel.ImportType = ImportType.VariantFromOriginal;
        browserViewModel.Conversation = conversation;
        // Confirm commits the merged result, cancel rolls everything back.
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateVariantFromXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        OutputProvider.Instance.AddToLastMessage(MessageType.Error, LocalizationService.Localize("OutputProvider_Failed"));
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
    }

    /// <summary>
    /// Merges a template into a project in two dialogs: the user first picks a template revision
    /// from a browser supplied by another service, and then reviews the differences between that
    /// revision and the project.
    /// </summary>
    internal static void UpdateFromTemplate(ViewModel projectEntity, object contextView)
    {
      ConflictBrowserViewModel browserViewModel = null;

      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        // Declared inside the outer try, so its dialog is not removed from the factory in the
        // finally block, which handles only the conflict browser.
        ViewModel revisionsBrowserModel = null;
        // An exception from the revision query is reported with the exception object itself and
        // ends the method before any output line is written; the finally block still resets the
        // cursor.
        try
        {
          // Addressed by a literal service name and operation id rather than the replication
          // service key, and run in the same conversation as the later difference query.
          revisionsBrowserModel = ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.MergeProjectService",
                                                                    "QueryTemplateWithRevisions",
                                                                    projectEntity,
                                                                    new List<ViewModel> { projectEntity },
                                                                    new Filter[] { },
                                                                    new List<ViewModel> { },
                                                                    false,
                                                                    conversation);
        }
        catch (Exception ex)
        {
          ErrorProvider.Instance.AddError(ex);
          return;
        }

        // A null result is reported as a template-not-found error, and the method returns without
        // writing to the output.
        if (revisionsBrowserModel == null)
        {
          // The message text is passed to GeneralError exactly as written, with an empty second
          // argument.
          ErrorProvider.Instance.AddError(new GeneralError("_MESSAGE_ | BackstageComponent_Exceptions_TemplateNotFound", string.Empty));
          return;
        }

        // If the user cancels the revision dialog, the method returns without collecting
        // differences.
        if (!ViewModelService.ViewService.ShowDialog(revisionsBrowserModel, contextView))
        {
          return;
        }

        // Only the first selected child is used; with no selection FirstOrDefault yields null, and
        // the difference query then receives a list holding one null element.
        var projectRevision = revisionsBrowserModel.GetSelectedChildren(true).FirstOrDefault();
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_CollectDifferences"));
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // The project is the context model and the chosen revision is the only list element, so
        // differences are computed against that revision.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromTemplateToContextProjectOperationId,
                                                                                       projectEntity,
                                                                                       new List<ViewModel> { projectRevision },
                                                                                       new Filter[] { },
                                                                                       new List<ViewModel> { },
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        // No differences: commit, add the note to the output line and return.
        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_NoDifferences"));
          return;
        }

        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        // Marked ProjectFromTemplate to match UpdateProjectFromTemplateXmiStream, which runs after
        // confirmation.
        browserViewModel.ImportType = ImportType.ProjectFromTemplate;
        browserViewModel.Conversation = conversation;
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateProjectFromTemplateXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          ViewModelService.CommitConversation(conversation);
          // Runs only after a successful commit; the cancel and failure paths leave the stereotype
          // cache unchanged.
          WorkspaceService.RefreshStereoTypeCache(true);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          // Cancelling the conflict dialog rolls back the whole conversation, including the
          // revision query made earlier in it.
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        OutputProvider.Instance.AddToLastMessage(MessageType.Error, LocalizationService.Localize("OutputProvider_Failed"));
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
    }

    /// <summary>
    /// Walks the tree depth first through the SubElements property, found by reflection, and sets
    /// IsExpanded on every node except the root of a dialog; for example, with a dialog root that
    /// has two loaded children, the root stays as is and both children and their loaded descendants
    /// are expanded.
    /// </summary>
    private static void ExpandAllChildren(ViewModel contextModel, bool isDialog)
    {
      // Stops at null nodes and at nodes whose lazy children are not loaded, so those subtrees are
      // not visited; an item in SubElements that is not a ViewModel becomes null through the as
      // cast and ends here.
      if (contextModel == null || !contextModel.AreLazyChildrenLoaded) return;

      if (!isDialog)
      {
        // The property must be named IsExpanded and be of type bool; a non-dialog node without it
        // returns at once, so its children are not visited either.
        var viewModelProperty = contextModel.GetType().GetProperty("IsExpanded", typeof(bool));
        if (viewModelProperty == null) return;

        // ChangeType converts true to the property's own type, which is bool, so the stored value
        // is true.
        viewModelProperty.SetValue(contextModel, System.Convert.ChangeType(true, viewModelProperty.PropertyType), null);
      }
      // GetProperty with a return type only matches a property declared exactly as
      // ObservableCompositeList; a node without one, or with a null value, is treated as a leaf.
      var subElementsProp = contextModel.GetType().GetProperty("SubElements", typeof(ObservableCompositeList));
      if (subElementsProp == null) return;
      var subElements = subElementsProp.GetValue(contextModel, null) as ObservableCompositeList;
      if (subElements == null) return;

      foreach (var item in subElements)
      {
        // Children are always visited with isDialog false, so only the top node of a dialog skips
        // the IsExpanded step.
        ExpandAllChildren(item as ViewModel, false);
      }
    }

    /// <summary>
    /// Merges a template into an organization: there is no revision selection step, and the
    /// organization itself is both the context model and the only list element in the difference
    /// query.
    /// </summary>
    internal static void UpdateOrganizationFromTemplate(ViewModel organizationEntity, object contextView)
    {
      ConflictBrowserViewModel browserViewModel = null;

      var conversation = ViewModelService.StartConversation(ConversationMode.ReadWrite);
      try
      {
        OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_CollectDifferences"));
        ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);

        // Result is a conflict browser comparing the template with this organization, or null when
        // nothing differs.
        browserViewModel = (ConflictBrowserViewModel)ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                       ShowDifferencesFromTemplateToContextOrganizationOperationId,
                                                                                       organizationEntity,
                                                                                       new List<ViewModel> { organizationEntity },
                                                                                       new Filter[] { },
                                                                                       new List<ViewModel> { },
                                                                                       false,
                                                                                       conversation);
        ViewModelService.CursorService.ResetOverrideCursor();

        // Nothing differs: commit and note it on the output line before returning.
        if (browserViewModel == null)
        {
          ViewModelService.CommitConversation(conversation);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_NoDifferences"));
          return;
        }

        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));

        // Marked OrganizationFromTemplate to match UpdateOrganizationFromTemplateXmiStream, which
        // runs after confirmation.
        browserViewModel.ImportType = ImportType.OrganizationFromTemplate;
        browserViewModel.Conversation = conversation;
        if (ViewModelService.ViewService.ShowDialog(browserViewModel, contextView))
        {
          OutputProvider.Instance.AddMessage(LocalizationService.Localize("ReplicationService_MergeToVariant_Merge"));
          ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait);
          ViewModelService.ExecuteOperation(ModelServiceId,
                                            UpdateOrganizationFromTemplateXmiStreamOperationId,
                                            browserViewModel,
                                            browserViewModel,
                                            new List<ViewModel>(),
                                            false,
                                            conversation);
          ViewModelService.CommitConversation(conversation);
          // Refreshed only after the commit has succeeded, as in UpdateFromTemplate.
          WorkspaceService.RefreshStereoTypeCache(true);
          OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Succeeded"));
        }
        else
        {
          // Cancel rolls back the conversation and removes the browser from the factory.
          ViewModelService.RollbackConversation(conversation);
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
      catch (Exception ex)
      {
        if (conversation != null)
        {
          ViewModelService.RollbackConversation(conversation);
        }
        // On failure, this call passes only the localized text to AddToLastMessage, without a
        // MessageType argument.
        OutputProvider.Instance.AddToLastMessage(LocalizationService.Localize("OutputProvider_Failed"));
        ErrorProvider.Instance.AddError(new GeneralError(ex.Message, string.Empty));
      }
      finally
      {
        ViewModelService.CursorService.ResetOverrideCursor();
        if (browserViewModel != null)
        {
          ViewModelFactory.RemoveViewModelInstanceFromFactory(browserViewModel);
        }
      }
    }
    #endregion

    #region Members

    /// <summary>
    /// A log4net logger named after this class's type, created once when the class is initialized.
    /// </summary>
    private static readonly ILog _logger = LogManager.GetLogger(typeof(VariantService));

    #endregion
  }

}
