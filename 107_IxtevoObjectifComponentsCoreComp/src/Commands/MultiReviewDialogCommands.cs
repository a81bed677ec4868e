/*
 * Commands for a multi-review dialog that attach file products and assign reviewers through
 * selection dialogs, remove them again, and save the dialog (including save-and-new). Every
 * command works on the same MultiReviewDialogModel and its two child collections. Attachments are
 * added and removed outright. Reviewer comments instead use two flags: WasAddedNew marks entries
 * created in this session, and WasRemoved soft-deletes entries that already existed, which the
 * add-reviewer command can restore. Exceptions in each Execute are routed to ErrorProvider rather
 * than propagated.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;
using System.Threading.Tasks;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;
using DataConversation = Ixtevo.RiaFramework.RiaViewData.RiaConversation.ConversationData; using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    
    /// <summary>
    /// Lets the user pick file products in a browser dialog and turns each pick into a new
    /// attachment; the overrides below supply the service, input query, filters, dialog setup and
    /// selection handling to the SelectFromDialogAndProcessCmd base.
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Read)]

    public class MultiReviewDialogAddAttachmentCommand : SelectFromDialogAndProcessCmd<MultiReviewDialogModel, SelectElementsDialogModel>
    {
		#region Methods	

        /// <summary>
        /// Used both to store the last picked element (SaveSettings) and as
        /// EntityToPreloadSettingKey in the input query, linking what was saved to what the browser
        /// preloads next time.
        /// </summary>
        const string SETTING_KEY = "MultiReviewDialogAddMultiReviewAttachmentSetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectElements";

        public override IEnumerable<ViewModel> ProcessSelection(MultiReviewDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // With an empty selection nothing is created and no setting is saved.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // Types are matched by exact full-name string, so a derived view model type would not
            // match. The query is lazy and is enumerated again by FirstOrDefault below.
            var selectedFileProductModels = dialogModel.SelectedElements.Where(vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");

            foreach (var selectedFileProductModel in selectedFileProductModels)
            {
                var multiReviewAttachment = contextViewModel.CreateItemInChildMultiReviewAttachments();
                multiReviewAttachment.FileProductId = selectedFileProductModel.EntityId;
                // The element is only typed as ViewModel here, so Name is read by reflection.
                multiReviewAttachment.FileProductName = (string)selectedFileProductModel.GetType().GetProperty("Name").GetValue(selectedFileProductModel);
                
            }

            // Only the first picked file product is remembered. Null is returned because the
            // attachments were already added to the context model directly.
            SaveSettings(selectedFileProductModels.FirstOrDefault());
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Elements without a parent view model are not saved as the setting.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        /// <summary>
        /// When the dialog has a preloaded entity, the browser is expanded to it with its children;
        /// afterwards only file product view models are accepted as valid picks.
        /// </summary>
        protected override void SetupDialog(MultiReviewDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductViewModel");
        }

        protected override ViewModel GetInputViewModel(MultiReviewDialogModel contextViewModel)
        {
            // The browser preloads the review's owner entity and its children; the setting key
            // gives a second source for the entity to preload.
            var query = new QueryBrowserInfoModel();
            query.InitNew();
            query.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            query.EntityToPreloadSettingKey = SETTING_KEY;
            query.LoadPreloadedEntityChildren = true;
            return query;
        }

        protected override IEnumerable<Filter> GetFilters(MultiReviewDialogModel contextViewModel)
        {
            // Collects the IDs of every current attachment. For attachments with Id values 12 and
            // 15 this gives "12|15" and usedIdsString "FileProduct?12|15"; the raw list feeds
            // ElementHasIdIn and the prefixed form feeds ElementChildrenContainsAllIdsIn.
            var usedFileProductIds = contextViewModel.ChildMultiReviewAttachments.Select(view => view.FileProductId.Id).ToList();
            var tmpUsedIdsList = string.Join("|", usedFileProductIds);
            var usedIdsString = $"{"FileProduct"}" + "?" + tmpUsedIdsList;

            #region Hierarchy selection Filter

            // The three hierarchy filters share one condition and differ only in context type and
            // collection (a package's Packages, a package's DirectoryProducts, a directory
            // product's SubDirectoryProducts). A child is shown when something in its hierarchy
            // has the FileProduct stereotype and, because of Negate, the
            // ElementChildrenContainsAllIdsIn predicate for the used IDs does not hold.
            var hierarchyFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new CombinedCondition
                {
                    new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "FileProduct"},
                    new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = usedIdsString, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true}
                }
            };

            var directoryFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "DirectoryProducts",
                Condition = new CombinedCondition
                {
                    new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "FileProduct"},
                    new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = usedIdsString, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true}
                }
            };

            var subDirectoryFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
                CollectionName = "SubDirectoryProducts",
                Condition = new CombinedCondition
                {
                    new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "FileProduct"},
                    new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = usedIdsString, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true}
                }
            };
            #endregion

            #region Content selection Filter
            // Applies to any collection of any element. It admits packages, directory products and
            // patterns combined with a check that the element lies in the owner's pattern
            // hierarchy, or file products whose ID is not already attached. How the mixed AND/OR
            // operators group is decided by CombinedCondition.
            var fileProducts = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition
                {
                    new PredicateCondition{ PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"},
                    new PredicateCondition{ PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", CombinationOperatorToPreviousCondition = Operator.OR},
                    new PredicateCondition{ PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR},
                    new PredicateCondition{ PredicateType = "IsElementInPatternHierarchy", Param = contextViewModel.OwnerEntityId.Id, CombinationOperatorToPreviousCondition = Operator.AND, Negate = false},
                    new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct", CombinationOperatorToPreviousCondition = Operator.OR},
                    new PredicateCondition { PredicateType = "ElementHasIdIn", Param = tmpUsedIdsList, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true}
                }
            };
            #endregion

            return new[] {fileProducts,hierarchyFilter,directoryFilter,subDirectoryFilter };
        }

        /// <summary>
        /// Any exception from the base dialog flow is reported through ErrorProvider instead of
        /// reaching the caller.
        /// </summary>
        public override void Execute(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
            try
            {
                base.Execute(contextViewModel, contextView);
            }catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
		}
		#endregion
    }
    
    /// <summary>
    /// Lets the user pick active project users who are not yet reviewers and records each one as a
    /// review comment entry, reusing a soft-removed entry for the same user when there is one.
    /// </summary>
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Read)]

    public class MultiReviewDialogAddReviewerCommand : SelectFromDialogAndProcessCmd<MultiReviewDialogModel, SelectProjectUsersDialogModel>
    {
		#region Methods	

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId => "QueryBrowserForSelectProjectUsers";

        protected override IEnumerable<Filter> GetFilters(MultiReviewDialogModel contextViewModel)
        {
            // Comments flagged WasRemoved are not counted as used, so those users appear in the
            // dialog again and can be re-added.
            var alreadySelectedProjectUsers = contextViewModel.ChildMultiReviewComments.Where(c => !c.WasRemoved).Select(c => c.ReviewerId.Id).ToList();
            var notUsedIds = string.Join("|", alreadySelectedProjectUsers);

            // A project user is offered only if the IsActiveProjectUser predicate holds and its ID
            // is not in the joined list of current reviewers.
            var combinedReviewerRestriction = new CombinedCondition
            {
                new PredicateCondition { PredicateType = "IsActiveProjectUser", CombinationOperatorToPreviousCondition = Operator.AND},
                new PredicateCondition { PredicateType = "ElementHasIdIn", Param = notUsedIds, Negate = true, CombinationOperatorToPreviousCondition = Operator.AND }
            };

            return new[] {
                new Filter{
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser",
                CollectionName = "ProjectUsers",
                Condition = combinedReviewerRestriction
                }};
        }

        public override IEnumerable<ViewModel> ProcessSelection(MultiReviewDialogModel contextViewModel, SelectProjectUsersDialogModel dialogModel)
        {
            // This test reads SelectedElements, while the loop below reads the IsSelected flags on
            // ProjectUsers.
            if (dialogModel.SelectedElements == null || !dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // The soft-removed comments are gathered once, before any new comments are created in
            // the loop.
            var notUsedComments = contextViewModel.ChildMultiReviewComments.Where(c => c.WasRemoved).ToList();

            foreach (var selectedProjectUserModel in dialogModel.ProjectUsers.Where(pu => pu.IsSelected))
            {
                // IDs are compared ignoring version. A match is restored instead of being
                // duplicated, so the existing comment and its data are kept.
                var notUsedComment = notUsedComments.FirstOrDefault(c => c.ReviewerId.EqualsIgnoreVersion(selectedProjectUserModel.EntityId));
                if (notUsedComment == null)
                {
                    var mrc = contextViewModel.CreateItemInChildMultiReviewComments();
                    mrc.DatabaseUserFullName = selectedProjectUserModel.Name;
                    mrc.ReviewerId = selectedProjectUserModel.EntityId;
                    // WasAddedNew makes the remove-reviewer command delete this entry outright
                    // rather than only flagging it.
                    mrc.WasAddedNew = true;

                    var type = selectedProjectUserModel.GetType();
                    // CurrentStateId is copied only when the selected user's runtime type has that
                    // property; otherwise the new comment keeps whatever
                    // CreateItemInChildMultiReviewComments gave it.
                    var currentStateIdProperty = type.GetProperty("CurrentStateId");

                    if (currentStateIdProperty != null)
                    {
                        var currentStateIdProjectUser = (EntityId)currentStateIdProperty.GetValue(selectedProjectUserModel);
                        mrc.CurrentStateId = currentStateIdProjectUser;
                    }
                }
                else
                {
                    notUsedComment.WasRemoved = false;
                }
            }

            // Unlike the attachment command, this one returns the whole comment collection,
            // restored and unchanged entries included.
            return contextViewModel.ChildMultiReviewComments;
        }

        public override void Execute(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
            try
            {
                base.Execute(contextViewModel, contextView);
            }catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
		}
		#endregion
    }
    
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Read)]


    public class MultiReviewDialogSaveCommand : ViewModelCommand<MultiReviewDialogModel>, IAsyncViewModelCommand
    {
        #region Fields

        /// <summary>
        /// Resource keys for the confirmation text and caption shown when an existing review's kind
        /// has been changed.
        /// </summary>
        public static string ConfirmQuestionKey = "MultiReviewDialog_ChangeReviewKindOfChildReviews_ConfirmQuestion";
        public static string ConfirmCaptionKey = "MultiReviewDialog_ChangeReviewKindOfChildReviews_ConfirmCaption";
		#endregion

		#region Methods	

		public override void Execute(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
            try
            {
                // The question is asked only for an already stored review (EntityId set) whose
                // ReviewKind differs from its initial value. The answer is kept on the model for
                // the save; new reviews skip the question.
                if (contextViewModel.EntityId != null && contextViewModel.InitiallyReviewKind != contextViewModel.ReviewKind)
                {
                    contextViewModel.ChangeReviewKindOfChildReviews = ViewModelService.ViewService.Confirm(LocalizationService.Localize(ConfirmQuestionKey), (LocalizationService.Localize(ConfirmCaptionKey)), contextView);
                }
                Save(contextViewModel, contextView);
            }catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
		}
      
		/// <summary>
		/// A model without EntityId is inserted, any other is updated. Dirty and working flags are
		/// reset and the view closes only after the insert or update returns; if either throws, the
		/// view stays open and Execute's catch reports the error.
		/// </summary>
		public void Save(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
			ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            if (contextViewModel.EntityId == null)
            {
                ViewModelService.InsertViewModelAndQueryResult<MultiReviewViewModel>(contextViewModel);
            }
            else
            {
                ViewModelService.UpdateViewModel(contextViewModel,false);
            }
            contextViewModel.IsDirty = false;
            IsWorking = false;
			ViewModelService.ViewService.CloseView(contextView);
		}

		
		/// <summary>
		/// Runs Execute on a background task and keeps IsWorking true until the continuation runs.
		/// Execute catches its own exceptions, so the faulted branch is reached only by errors
		/// raised outside it, such as a failing cast of contextViewModel inside the lambda.
		/// </summary>
		public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((MultiReviewDialogModel) contextViewModel, contextView));
            task.ContinueWith((a) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;

            });
        }
		#endregion
    }
    
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Create)]



    public class MultiReviewDialogSaveAndNewCommand : ViewModelCommand<MultiReviewDialogModel>, IAsyncViewModelCommand
    {
        
        #region Constants
        
        /// <summary>
        /// The dialog service and operation that persist the current dialog and return a freshly
        /// initialised one.
        /// </summary>
        private const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.DialogService";

        private const string OPERATION_ID = "InsertAndInitViewData";

		#endregion
		
		#region Methods	

		public override void Execute(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
            try
            {
                // Order matters: the new model is created first, static data is copied into it,
                // the window's data context is switched to it and focused, and only then is the
                // old model removed from the factory.
                var newDialogModel = SaveDialogAndInitNew(contextViewModel);
                DialogSaveAndNewService.CopyStaticDialogData(contextViewModel, newDialogModel);
                WpfViewService.PaneService.ChangeWindowDataContext(contextViewModel, newDialogModel);    
                WpfViewService.PaneService.FocusFirstElement(newDialogModel);
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
		}

		public MultiReviewDialogModel SaveDialogAndInitNew(MultiReviewDialogModel contextViewModel)
        { 
            var supplementedViewModels = new List<ViewModel>();
            // The parent is passed as a supplemented view model so the operation has the dialog's
            // context, and the new model is given the same parent afterwards. If the result is not
            // a MultiReviewDialogModel, the as-cast yields null and SetParentViewModel throws,
            // which Execute reports.
            if (contextViewModel.ParentViewModel != null)
            { 
                supplementedViewModels.Add(contextViewModel.ParentViewModel); 
            };

            var vm = ViewModelService.ExecuteOperation(MODEL_SERVICE_ID,OPERATION_ID ,contextViewModel, contextViewModel, supplementedViewModels) as MultiReviewDialogModel;
            vm.SetParentViewModel(contextViewModel.ParentViewModel);
            return vm;
        }
		
		public void BeginExecute(ViewModel contextViewModel, Object contextView)
        {
            IsWorking = true;
            var task = Task.Factory.StartNew(() => Execute((MultiReviewDialogModel) contextViewModel, contextView));
            task.ContinueWith((a) =>
            {
                if (task.IsFaulted && task.Exception != null)
                {
                    foreach (var exception in task.Exception.InnerExceptions)
                    {
                        ErrorProvider.Instance.AddError(exception);
                    }
                }
                IsWorking = false;

            });
        }
		#endregion
    }
    
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]


    public class MultiReviewDialogRemoveAttachmentCommand : ViewModelCommand<MultiReviewDialogModel>
    {
        #region Methods	

        public override void Execute(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
            try
            {
                // Without a selected attachment nothing is removed.
                if (contextViewModel.SelectedFileProduct != null)
                {
                    contextViewModel.RemoveItemFromChildMultiReviewAttachments(contextViewModel.SelectedFileProduct);
                }
            }catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
		}
		#endregion
    }
    
    [CommandPosition(1200)]
    [CommandRequiredAccessRight(AccessKind.Read)]


    public class MultiReviewDialogRemoveReviewerCommand : ViewModelCommand<MultiReviewDialogModel>
    {
        #region Methods	

        public override void Execute(MultiReviewDialogModel contextViewModel, Object contextView)
        { 
            try
            {
                // Without a selected reviewer comment the command does nothing.
                if (contextViewModel.SelectedMultiReviewComment == null)
                {
                    return;
                }

                // Entries created in this session are removed from the collection outright. Stored
                // entries are only flagged WasRemoved, which hides them from the reviewer filter
                // and lets the add-reviewer command restore them by clearing the flag.
                if (contextViewModel.SelectedMultiReviewComment.WasAddedNew)
                {
                    contextViewModel.RemoveItemFromChildMultiReviewComments(contextViewModel.SelectedMultiReviewComment);
                }
                else
                {
                    contextViewModel.SelectedMultiReviewComment.WasRemoved = true;
                }
            }catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
		}
		#endregion
    }
}
