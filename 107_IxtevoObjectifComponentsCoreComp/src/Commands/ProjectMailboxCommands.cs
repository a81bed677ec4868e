/*
 * Provides three commands for a project mailbox. The first fetches new mails through a mail
 * service operation and then refreshes the mailbox view model. The second saves a mailbox
 * configuration dialog: it inserts a new configuration when the dialog has no entity id, otherwise
 * it updates the existing one, and then it closes the view. The third lets the user pick a
 * directory product as the attachment inbox through a filtered element-selection dialog. The fetch
 * and save commands can run `Execute` on a background task through `BeginExecute`, which keeps
 * `IsWorking` set until that task ends.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System.Threading.Tasks;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    /// <summary>
    /// The base `ExecuteCmd` runs the operation named by `ModelServiceId` and `OperationId`, so
    /// these two strings are the only link to the server-side fetch.
    /// </summary>
    [CommandPosition(400)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ProjectMailboxViewGetMailsCommand : ExecuteCmd<ProjectMailboxViewModel>, IAsyncViewModelCommand
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.MailService"; }
        }

        protected override string OperationId
        {
            get { return "FetchNewMailsFromMailbox"; }
        }

        /// <summary>
        /// Only the mailbox view model itself is refreshed after the fetch, so newly fetched mails
        /// show up in it and nothing else is reloaded.
        /// </summary>
        protected override List<ViewModel> GetViewModelsToRefresh(ProjectMailboxViewModel contextViewModel)
        {
            return new List<ViewModel>
						{
							contextViewModel
						};
        }


        protected override bool GetExecuteAsync(ProjectMailboxViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Runs synchronously on whichever thread calls it; `BeginExecute` is the path that moves
        /// it onto a task.
        /// </summary>
        public override void Execute(ProjectMailboxViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        /// <summary>
        /// `IsWorking` is raised before the task starts so the command shows as busy at once. The
        /// continuation runs whether the task completes or faults, so `IsWorking` is reset in both
        /// cases. Faults are not rethrown to the caller.
        /// </summary>
        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((ProjectMailboxViewModel)contextViewModel, contextView));

            beginExecute.ContinueWith(a =>
            {
                // A faulted task wraps its errors in an `AggregateException`, so each inner
                // exception is reported on its own.
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(exception);
                }

                IsWorking = false;
            });
        }
    }


    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ProjectMailboxConfigurationDialogSaveCommand : ViewModelCommand<ProjectMailboxConfigurationDialogModel>, IAsyncViewModelCommand
    {
        /// <summary>
        /// The steps after the insert or update run only if the save call returns normally. If it
        /// throws, the view stays open and the dirty flag stays set.
        /// </summary>
        public override void Execute(ProjectMailboxConfigurationDialogModel contextViewModel, object contextView)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel, true);

            // A null `EntityId` marks a configuration that was never saved. It is inserted under
            // the parent's `AdditionalChildren` property, and the query result comes back with it.
            // Any other value is treated as an existing record and updated.
            if (contextViewModel.EntityId == null)
                ViewModelService.InsertViewModelAndQueryResult(contextViewModel.ParentViewModel, contextViewModel, propertyName: "AdditionalChildren");
            else
                ViewModelService.UpdateViewModel(contextViewModel);

            contextViewModel.IsDirty = false;
            // `IsWorking` is cleared here for synchronous callers as well. Under `BeginExecute`
            // the continuation clears it again, even when this line is never reached.
            IsWorking = false;
            ViewModelService.ViewService.CloseView(contextView);
        }

        public void BeginExecute(ViewModel contextViewModel, object contextView)
        {
            IsWorking = true;
            Task beginExecute = Task.Factory.StartNew(() => Execute((ProjectMailboxConfigurationDialogModel)contextViewModel, contextView));

            beginExecute.ContinueWith(a =>
            {
                if (beginExecute.IsFaulted && beginExecute.Exception != null)
                {
                    foreach (var exception in beginExecute.Exception.InnerExceptions)
                        ErrorProvider.Instance.AddError(exception);
                }

                IsWorking = false;
            });
        }
    }


    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Delete)]
    public class ProjectMailboxConfigurationDialogSelectMailAttachmentInboxCommand : SelectFromDialogAndProcessCmd<ProjectMailboxConfigurationDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryElementBrowserAndPreloadFirstInput"; }
        }

        /// <summary>
        /// Only a selection whose entity type is `DirectoryProduct` is accepted. An empty
        /// selection, or any other type such as a package, clears both the inbox id and the inbox
        /// name, so the two fields never disagree.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(ProjectMailboxConfigurationDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Set a product (director) as the mail folder
            ViewModel selectedElement = dialogModel.SelectedElement;
            if (selectedElement != null && selectedElement.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct")
            {
                contextViewModel.MailAttachmentInboxId = selectedElement.EntityId;
                contextViewModel.MailAttachmentInboxName = selectedElement.TryGetName();
            }
            else
            {
                contextViewModel.MailAttachmentInboxId = null;
                contextViewModel.MailAttachmentInboxName = null;
            }

            // No view models are handed back from the selection step.
            return null;
        }

        /// <summary>
        /// Only directory product view models are valid picks. When an inbox is already set, the
        /// browser is expanded to it so the current choice is visible.
        /// </summary>
        protected override void SetupDialog(ProjectMailboxConfigurationDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel");
            if (contextViewModel.MailAttachmentInboxId != null)
            {
                BrowserService.ExpandSelectProjectElementBrowser(dialogModel, contextViewModel.MailAttachmentInboxId);
            }
        }

        protected override ViewModel GetInputViewModel(ProjectMailboxConfigurationDialogModel contextViewModel)
        {
            // The current inbox id, which may be null, is passed as the entity to preload, so the
            // query operation can open the browser at it.
            QueryBrowserInfoModel inputModel = new QueryBrowserInfoModel
                                                   {
                                                       PreLoadedEntityId = contextViewModel.MailAttachmentInboxId
                                                   };

            inputModel.InitNew();

            return inputModel;
        }

        /// <summary>
        /// The filters are yielded lazily, as two separate entries. The first keeps elements whose
        /// hierarchy contains the `DirectoryProduct` stereotype. The second keeps elements of type
        /// `IPackage` or `DirectoryProduct`.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ProjectMailboxConfigurationDialogModel contextViewModel)
        {
			yield return new Filter
				{
					ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
					CollectionName = "*",
					Condition = new PredicateCondition
					{
						PredicateType = "AnyElementInHierarchyHasStereotype",
						Param = "DirectoryProduct"
					}
				};

			Filter typeFilter = new Filter
				{
					ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
					CollectionName = "*"
				};

			CombinedCondition typeCondition = new CombinedCondition();
			typeCondition.AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
				});
			// The OR operator joins this condition to the previous one. The first sub-condition
			// carries no operator, so the combined condition reads as IsOfType `IPackage` OR
			// IsOfType `DirectoryProduct`.
			typeCondition.AddSubCondition(new PredicateCondition
				{
					CombinationOperatorToPreviousCondition = Operator.OR,
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct"
				});
			typeFilter.Condition = typeCondition;

			yield return typeFilter;
        }
    }
}
