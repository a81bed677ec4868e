/*
 * Compares one or more history revisions through a replication service operation on a background
 * task, and reports progress and result on a status view model through reflection. The two shorter
 * Execute overloads either wrap a single revision in a list or use the dialog itself as the status
 * model, and both end in the four-argument Execute. That method looks up the status properties by
 * name, starts a read-only conversation, marks the status as working, and starts the task. The
 * task resets the flags and calls the operation with the revisions ordered by revision point id.
 * It then either reports success or shows a returned conflict browser as a dialog, rolls the
 * conversation back on every path, and clears the working flag in finally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Services
{
   public static class XmiCompareService
   {
      /// <summary>
      /// These ids are not resolved here; they are handed as strings to
      /// ViewModelService.ExecuteOperation.
      /// </summary>
      private static string ModelServiceId = "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.ReplicationService";
      private static string OperationId = "ShowDifferencesFromRevisionToCurrentOrRevision";

      public static void Execute(ViewModel revisionDialogModel, ElementHistoryEntryViewModel revisionViewModel, object contextView)
      {
         Execute(revisionDialogModel, new List<ElementHistoryEntryViewModel> { revisionViewModel }, contextView);
      }

      public static void Execute(ViewModel revisionDialogModel, IEnumerable<ElementHistoryEntryViewModel> revisionViewModels, object contextView)
      {
         Execute(revisionDialogModel, revisionDialogModel, revisionViewModels, contextView);
      }

      public static void Execute(ViewModel revisionDialogModel, ViewModel revisionStatusViewModel, IEnumerable<ElementHistoryEntryViewModel> revisionViewModels, object contextView)
      {
         // Properties are looked up by name on the runtime type. If the status model lacks one,
         // the lookup returns null and every SetPropertyValue call for it does nothing.
         PropertyInfo isWorkingProperty = GetRevisionDialogProperty(revisionStatusViewModel, "IsRevisionCommandWorking");
         PropertyInfo operationFailedProperty = GetRevisionDialogProperty(revisionStatusViewModel, "OperationFailed");
         PropertyInfo operationSucceededProperty = GetRevisionDialogProperty(revisionStatusViewModel, "OperationSucceeded");
         PropertyInfo operationStatusProperty = GetRevisionDialogProperty(revisionStatusViewModel, "OperationStatus");
         // The conversation is started on the calling thread and captured by the task, which rolls
         // it back after success and after failure.
         var conversation = ViewModelService.StartConversation(ConversationMode.ReadOnly);

         // This is set before the task starts so the working state shows at once. The finally
         // block clears it however the task ends.
         SetPropertyValue(isWorkingProperty, revisionStatusViewModel, true);

         TaskWrapper.Instance.StartNew(() =>
         {
            try
            {
               SetPropertyValue(operationSucceededProperty, revisionStatusViewModel, false);
               SetPropertyValue(operationFailedProperty, revisionStatusViewModel, false);
               // The revisions are sorted by RevisionPointId before they are sent, so the caller's
               // order does not matter; for example, ids 7 and 3 are sent as 3, 7.
               object crossRefBrowserViewModel = ViewModelService.ExecuteOperation(ModelServiceId,
                                                                                   OperationId,
                                                                                   revisionDialogModel,
                                                                                   revisionViewModels.OrderBy(i => i.RevisionPointId), new List<ViewModel>(), false, conversation);

               var conflictBrowserViewModel = crossRefBrowserViewModel as ConflictBrowserViewModel;
               // Any result that is not a conflict browser, null included, counts as success. A
               // conflict browser instead gets the conversation and is shown as a dialog, and the
               // success flag stays false.
               if (conflictBrowserViewModel == null)
               {
                  SetPropertyValue(operationSucceededProperty, revisionStatusViewModel, true);
                  SetPropertyValue(operationStatusProperty, revisionStatusViewModel, LocalizationService.Localize("XmICompareService_CompareSucceeded"));
               }
               else
               {
                  conflictBrowserViewModel.Conversation = conversation;
                  ViewModelService.ViewService.ShowDialog(conflictBrowserViewModel, contextView);
               }

               ViewModelService.RollbackConversation(conversation);
            }
            catch (Exception ex)
            {
               ViewModelService.RollbackConversation(conversation);
               // The exception is recorded with the shared error provider and not rethrown, so the
               // caller only sees the failure flag and status text.
               ErrorProvider.Instance.AddError(new GeneralError(ex));
               SetPropertyValue(operationFailedProperty, revisionStatusViewModel, true);
               SetPropertyValue(operationStatusProperty, revisionStatusViewModel, LocalizationService.Localize("XmICompareService_CompareFailed"));
            }
            finally
            {
               SetPropertyValue(isWorkingProperty, revisionStatusViewModel, false);
            }
         }, CancellationToken.None);
      }


      /// <summary>
      /// Does nothing when the property was not found or the model is null.
      /// </summary>
      private static void SetPropertyValue(PropertyInfo property, ViewModel dialogModel, object value)
      {
         if (property == null || dialogModel == null)
         {
            return;
         }

         property.SetValue(dialogModel, value, null);
      }

      private static PropertyInfo GetRevisionDialogProperty(ViewModel dialogModel, string propertyName)
      {
         // Returns null for an empty name or a null model. GetProperty also gives null when the
         // type has no public property with that name.
         if (string.IsNullOrEmpty(propertyName) || dialogModel == null)
         {
            return null;
         }

         var property = dialogModel.GetType().GetProperty(propertyName);
         return property;
      }
   }
}
