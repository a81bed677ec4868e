using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.RiaFramework.RiaViewModel.Commands
{
	#region Generic Commands

	public abstract class GenericViewModelCommand : ViewModelCommand<Ixtevo.RiaFramework.RiaViewModel.ViewModel>, IGenericViewModelCommand
	{
		public virtual EntityId DevianceContextEntityId { get; set; }

		public virtual bool IsEqualContext { get; protected set; }

		public virtual void SetDevianceContextEntityId(ViewModel viewModel, EntityId devianceContextEntityId)
		{
			this.DevianceContextEntityId = devianceContextEntityId;
			// IsEqualContext compares entity ids ignoring version, so two versions of the same
			// element count as the same context.
			this.IsEqualContext = devianceContextEntityId.EqualsIgnoreVersion(viewModel.EntityId);
		}
	}

	/// <summary>
	/// Query an existing ViewModel using an entityId
	/// </summary>
	/// <typeparam name="TViewModel"></typeparam>
	public class GenericActivateViewCmd<TViewModel> : GenericViewModelCommand
		where TViewModel : ViewModel, new()
	{
		/// <summary>
		/// Override this to control the query depth of the TViewModel when it is successfully persisted.
		/// </summary>
		protected virtual int ViewModelQueryDepth { get { return 0; } }

		/// <summary>
		/// Override true to set if you want the existing model re-executed on activation (likely true in most cases)
		/// </summary>
		protected virtual bool RefreshExisting { get { return true; } }

		/// <summary>
		/// Async refreshing or not
		/// </summary>
		protected virtual bool AsyncRefresh { get { return true; } }

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return contextViewModel != null && DevianceContextEntityId != null && base.CanExecute(contextViewModel);
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			TViewModel viewModelToShow = QueryViewModel(contextViewModel);

			ViewModelService.ViewService.Activate(viewModelToShow);
		}

		/// <summary>
		/// Direct reference is useful for side effects reloading whole controller if necessary
		/// </summary>
		/// <remarks>
		/// RefreshExisting and AsyncRefresh are only usable when existing model is found
		/// </remarks>
		/// <param name="contextViewModel"></param>
		/// <returns></returns>
		public virtual TViewModel QueryViewModel(ViewModel contextViewModel)
		{
			TViewModel result;
			// The lookup key combines the view data type declared on TViewModel with the deviance
			// context entity id, so one instance is reused per entity.
			ViewDataId viewDataId = new ViewDataId(ViewModelAttribute.GetFromType(typeof(TViewModel)).ViewDataType, entityId: DevianceContextEntityId);
			// A factory hit reuses the existing instance and may refresh it; a miss queries a new
			// one at ViewModelQueryDepth.
			if (ViewModelFactory.TryGetViewModel<TViewModel>(null, viewDataId, out result))
			{
				{
					//Impacts on View Binding (e.g. TabPage, ElementOutlines)
					//Impacts on other flag ViewModels sharing the same EntityId (e.g. DependencyHistory)
					if (RefreshExisting) { ViewModelService.RefreshViewModel(result, executeAsync: AsyncRefresh); }
				}
			}
			else
			{ result = ViewModelService.QueryViewModel<TViewModel>(DevianceContextEntityId, depth: ViewModelQueryDepth); }

			return result;
		}
	}

	#region cmd for dialog

	[CommandRequiredAccessRight(AccessKind.Create)]
	public abstract class GenericCreateViewWithDialogAndProceedCmd<TDialogModel, TNextViewModel> : GenericViewModelCommand
		where TDialogModel : ViewModel, new()
		where TNextViewModel : ViewModel, new()
	{
		/// <summary>
		/// Manually override this to control the query depth of the TNextViewModel when it is successfully inserted.
		/// </summary>
		protected virtual int DialogModelQueryDepth { get { return 0; } }

		/// <summary>
		/// Manually override this to control the query depth of the TNextViewModel when it is successfully inserted.
		/// </summary>
		protected virtual int NextViewModelQueryDepth { get { return 0; } }

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return contextViewModel != null && DevianceContextEntityId != null;
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			TDialogModel dialogModel = InitDialog(contextViewModel);
			if (dialogModel == null) { return; }

			bool? dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

			if (dialogResult == true)
			{
				TNextViewModel viewModelToProceed = InsertDialogModelAndQueryNextView(contextViewModel, dialogModel);
				// A null next view model means CanProceed refused or the query found nothing, so
				// no view is shown.
				if (viewModelToProceed != null){ ShowViewToProceed(viewModelToProceed); }
			}
			else
			{
				OnCancelDialog(dialogModel);
			}
		}

		/// <summary>
		/// Override to 
		///		QueryViewModel(dialogEntityId) for getting a new dialog instance
		///		Setup input for dialogModel
		/// </summary>
		/// <remarks>
		/// Used for inserting entity action ViewModel
		/// </remarks>
		public virtual TDialogModel InitDialog(ViewModel contextViewModel)
		{
			// Unlike the single-type create command, this passes the context view model too, so
			// the dialog can be set up from it.
			return ViewModelService.InitViewModel<TDialogModel>(contextViewModel, DevianceContextEntityId, depth: DialogModelQueryDepth);
		}

		/// <summary>
		/// Override this for how to insert dialogModel (associate dialogModel to parents)
		/// </summary>
		public virtual TNextViewModel InsertDialogModelAndQueryNextView(ViewModel contextViewModel, TDialogModel dialogModel)
		{
			// The dialog is taken out of the factory before it is inserted, on both branches.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
			if (CanProceed(contextViewModel, dialogModel))
			{ return ViewModelService.InsertViewModelAndQueryResult<TNextViewModel>(dialogModel, NextViewModelQueryDepth); }
			else
			{
				// When not proceeding, the dialog is still inserted, but no next view model is
				// returned.
				ViewModelService.InsertViewModel(dialogModel, ViewModelService.ExecuteAsyncByDefault);
				return default(TNextViewModel);
			}
		}

		/// <summary>
		/// Override to
		///		Set view of ViewModel to proceed (to be shown)
		///		Show that view
		/// </summary>
		protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
		{
			if (viewModelToProceed == null) { return; }
			ViewModelService.ViewService.Show(viewModelToProceed);
		}

		/// <summary>
		/// Override to
		///		Remove InsertedDialog from ViewModelFactory
		/// </summary>
		public virtual void OnCancelDialog(TDialogModel dialogModel)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
		}

		/// <summary>
		/// Very simple GenericCreateViewCmd with dialog supposes always proceed
		/// Override to check if accept proceeding
		/// Insert dialogModel to viewModelService if proceed, otherwise insert it only
		/// </summary>
		public virtual bool CanProceed(ViewModel contextViewModel, TDialogModel dialogModel)
		{
			return true;
		}
	}

	[CommandRequiredAccessRight(AccessKind.Create)]
	public abstract class GenericCreateViewWithDialogCmd<TDialogModel> : GenericViewModelCommand, IGenericCreateViewWithDialogCommand
		where TDialogModel : ViewModel, new()
	{
		/// <summary>
		/// Manually override this to control the query depth of the TDialogModel when it is successfully inserted.
		/// </summary>
		protected virtual int DialogModelQueryDepth { get { return 0; } }

		public override string RedirectionDescriptionLocalizationKey { get { return "RedirectionDescription_CreateElementWithDefaultDialog"; } }

		public override bool IsRedirectionAvailable
		{
			get
			{
				// This class always reports no redirection, whatever the reflection check would
				// find.
				return false;
			}
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return contextViewModel != null && DevianceContextEntityId != null;
		}

		/// <summary>
		/// Override true to reload contextViewModel after dialog results are inserted
		/// </summary>
		protected virtual bool GetExecuteAsync(ViewModel contextViewModel, TDialogModel dialogModel) { return ViewModelService.ExecuteAsyncByDefault; }

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			TDialogModel dialogModel = InitDialog(contextViewModel);
			if (dialogModel == null) { return; }

			bool? dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

			if (dialogResult == true)
			{
				bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
				InsertDialogModel(contextViewModel, dialogModel, executeAsync: executeAsync);
			}
			else
			{
				OnCancelDialog(dialogModel);
			}
		}

		public virtual void Execute(ViewModel contextViewModel, object contextView, Action<ViewModel> processResultAction)
		{
			TDialogModel dialogModel = InitDialog(contextViewModel);
			if (dialogModel == null) { return; }

			// The result action reaches the dialog only if it implements IDialogModel; otherwise
			// it is silently unused.
			if (dialogModel is IDialogModel dialogWithResultAction) { dialogWithResultAction.ProcessResultAction = processResultAction; }

			bool? dialogResult = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

			if (dialogResult == true)
			{
				bool executeAsync = GetExecuteAsync(contextViewModel, dialogModel);
				InsertDialogModel(contextViewModel, dialogModel, executeAsync: executeAsync);
			}
			else
			{
				OnCancelDialog(dialogModel);
			}
		}

		#region IGenericCreateViewWithDialogCmd

		ViewModel IGenericCreateViewWithDialogCommand.InitDialog(ViewModel contextViewModel) { return InitDialog(contextViewModel); }

		/// <summary>
		/// Override to 
		///		QueryViewModel(dialogEntityId) for getting a new dialog instance
		///		Setup input for dialogModel
		/// </summary>
		/// <remarks>
		/// Used for inserting entity action ViewModel
		/// </remarks>
		public virtual TDialogModel InitDialog(ViewModel contextViewModel)
		{
			return ViewModelService.InitViewModel<TDialogModel>(this.DevianceContextEntityId, depth: DialogModelQueryDepth);
		}

		void IGenericCreateViewWithDialogCommand.InsertDialogModel(ViewModel contextViewModel, ViewModel dialogModel, bool executeAsync)
		{
			// The interface path accepts any ViewModel, so a wrong dialog type throws here instead
			// of being cast to null.
			if (!(dialogModel is TDialogModel tDialogModel))
			{
				throw new Exception($"dialogModel is not of type {typeof(TDialogModel).FullName}");
			}

			InsertDialogModel(contextViewModel, tDialogModel, executeAsync);
		}

		/// <summary>
		/// Override this to 
		/// 	Remove dialog inserted into factory
		///		Decide how the contextViewModel will be populate with dialogModel by executing RefreshViewModelOnExistingReference/InsertViewModel
		/// </summary>
		public virtual void InsertDialogModel(ViewModel contextViewModel, TDialogModel dialogModel, bool executeAsync)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
			ViewModelService.InsertViewModel(contextViewModel, dialogModel, executeAsync: executeAsync);
		}

		void IGenericCreateViewWithDialogCommand.OnCancelDialog(ViewModel dialogModel) { OnCancelDialog(dialogModel as TDialogModel); }

		/// <summary>
		/// Override to
		///		Remove InsertedDialog from ViewModelFactory
		/// </summary>
		public virtual void OnCancelDialog(TDialogModel dialogModel)
		{
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel);
		}

		#endregion

		public virtual bool IsAvailableOnReferencesControl { get { return false; } }
	}

	[CommandRequiredAccessRight(AccessKind.Write)]
	public abstract class GenericDeleteViewCmd : GenericViewModelCommand
	{
		/// <summary>
		/// The default caption shows the entity id text, not a localized element name.
		/// </summary>
		protected virtual string GetConfirmCaption(ViewModel contextViewModel, object contextView) { return $"Delete {DevianceContextEntityId}"; }
		public string GetConfirmCaption(ViewModel contextViewModel) { 
			return GetConfirmCaption(contextViewModel, null); 

		}
		protected virtual string GetConfirmQuestion(ViewModel contextViewModel, object contextView) { return $"Are you sure?"; }
		public string GetConfirmQuestion(ViewModel contextViewModel) { 
			return GetConfirmQuestion(contextViewModel, null); 

		}

		public string GetConfirmQuestionWithName(ViewModel contextViewModel, object contextView = null)
		{
			var sb = new StringBuilder();
			sb.AppendLine(GetConfirmQuestion(contextViewModel, contextView));

			string elementName = null;

			// Without the reference check only the element name is added; with it, the name and a
			// reference list come from one call.
			if (!DeleteWithReferencesCheck)
			{
				if (TryGetElementName(contextViewModel, out elementName))
				{
					AddNameToTheQuestion(sb, elementName);
				}
			}
			else if (TryGetElementNameAndReferences(contextViewModel, out elementName, out var references))
			{
				AddNameToTheQuestion(sb, elementName);
				var totalCount = references.Count;
				if (totalCount > 0)
				{
					long counter = 0;
					IList<string> nameWithStereotype = new List<string>();
					foreach (var re in references)
					{
						// References with neither a name nor a stereotype are skipped and do not
						// count toward the limit.
						if (!String.IsNullOrWhiteSpace(re.Name) || !String.IsNullOrWhiteSpace(re.StereoTypeName))
						{
							// Both parts give "Name" (Stereotype); with only one part, that part
							// is used alone.
							var nameStereotype = String.IsNullOrWhiteSpace(re.Name) ? re.StereoTypeName :
								String.IsNullOrWhiteSpace(re.StereoTypeName) ? re.Name : string.Format(ReferenceString, re.Name, re.StereoTypeName);

							++counter;
							nameWithStereotype.Add(nameStereotype);

							// At most NumOfElemsToShow (10) names are collected; the scan stops at
							// the tenth usable one.
							if (counter == NumOfElemsToShow) { break; }
						}
					}

					// Sorting happens after the cut, so the shown ten are the first ten usable
					// ones in source order, then sorted.
					nameWithStereotype = nameWithStereotype.OrderBy(r => r).ToList();
					// The ellipsis is added only when the limit was reached and the list has more
					// entries; e.g. 12 references with 10 shown gives 10 names plus "[…]". Skipped
					// unnamed entries also count in totalCount.
					if (totalCount > NumOfElemsToShow && counter == NumOfElemsToShow) { nameWithStereotype.Add("[…]"); }

					if (nameWithStereotype.Count > 0)
					{
						sb.AppendLine();
						// The localization key and the joined names are sent as one string, and
						// the names are part of it.
						string message = RiaLocalizationService.LocalizeString("_MESSAGE_|DeleteEntity_SingleElementReferences|" + $"{string.Join(Environment.NewLine, nameWithStereotype)}");
						// A result starting with "@" is treated as unlocalized, and an English
						// message with the same names is used.
						if (message.StartsWith("@")) // String could not be localized
						{
							message = "Following elements are referenced:" + Environment.NewLine + Environment.NewLine + string.Join(Environment.NewLine, nameWithStereotype);
						}
						sb.AppendLine(message);
						
					}
				}
			}

			return sb.ToString();
		}

		protected virtual bool Confirm(ViewModel contextViewModel, object contextView)
		{
			string question = GetConfirmQuestionWithName(contextViewModel, contextView);
			string caption = GetConfirmCaption(contextViewModel, contextView);
			return ViewModelService.ViewService.Confirm(question, caption, contextView);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			// The context view model is not checked; deletion uses only DevianceContextEntityId.
			return DevianceContextEntityId != null;
		}

		/// <summary>
		/// Manually override this to accelerate the execution if you are sure that you won't update the interface based on model
		/// </summary>
		/// <remarks>
		/// 1) Return false if you want to wait for completion. Return true if you want queue in async task.
		/// 2) NEVER queue up if you modify the RiaModel by direct assignment.
		/// 3) Example: Deferred to the completion of bulk delete operation before updating the interface.
		/// </remarks>
		protected virtual bool GetExecuteAsync(ViewModel contextViewModel) { return ViewModelService.ExecuteAsyncByDefault; }

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Nothing is deleted unless the user confirms.
			if (Confirm(contextViewModel, contextView))
			{
				bool executeAsync = GetExecuteAsync(contextViewModel);
				DeleteViewModel(contextViewModel, executeAsync: executeAsync);
			}
		}

		public virtual void DeleteViewModel(ViewModel contextViewModel, bool executeAsync)
		{
			// The entity is deleted by DevianceContextEntityId, not by the context view model's
			// own id.
			ViewModelService.DeleteEntity(DevianceContextEntityId, executeAsync: executeAsync);
		}

		/// <summary>
		/// Returns true if successful, <param name="elementName"> is the name of <paramref name="contextViewModel"/>.
		/// </summary>
		public virtual bool TryGetElementName(ViewModel contextViewModel, out string elementName)
		{
			elementName = string.Empty;
			return false;
		}

		/// <summary>
		/// When true, the confirmation also lists references from TryGetElementNameAndReferences.
		/// </summary>
		public virtual bool DeleteWithReferencesCheck { get { return false; } }

		/// <summary>
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <param name="viewModelName"> if successful, name of <paramref name="contextViewModel"/></param>
		/// <param name="referenceNameWithStereoType"> if successful, referenced element names with stereotypes. For overwritting.</param>
		public virtual bool TryGetElementNameAndReferences(ViewModel contextViewModel, out string viewModelName, out IList<ElementReferenceInfo> referenceNameWithStereoType)
		{
			viewModelName = null;
			referenceNameWithStereoType = null;
			return false;
		}

		private void AddNameToTheQuestion(StringBuilder sb, string name)
		{
			if (!string.IsNullOrWhiteSpace(name))
			{
				sb.AppendLine();
				sb.AppendLine(String.Format(NameString, name));
			}
		}

		private const int NumOfElemsToShow = 10;
		private static readonly string NameString = "\"{0}\"";
		private static readonly string ReferenceString = "\"{0}\" ({1})";
	}

	#endregion

	#region cmd for execute and query next

	/// <typeparam name="TNextViewModel"></typeparam>
	public abstract class GenericExecuteAndProceedCmd<TNextViewModel> : GenericViewModelCommand
		where TNextViewModel : ViewModel, new()
	{
		protected abstract string ModelServiceId { get; }
		protected abstract string OperationId { get; }

		/// <summary>
		/// Manually override this to control the query depth of the TNextViewModel when it is successfully inserted.
		/// </summary>
		protected virtual int NextViewModelQueryDepth { get { return 0; } }

		/// <summary>
		/// Manually override this to decide that
		/// </summary>
		/// <remarks>
		/// 1) Return false if you want to wait for completion. Return true if you want queue in async task.
		/// 2) If you are sure you will update the interface with model, queue it, otherwise auto update is useless.
		/// 3) NEVER queue up if you modify the RiaModel by direct assignment.
		/// 4) Example: Deferred to the completion of bulk delete operation before updating the interface.
		/// </remarks>
		protected virtual bool GetExecuteAsync(ViewModel contextViewModel) { return ViewModelService.ExecuteAsyncByDefault; }

		public override bool CanExecute(ViewModel contextViewModel)
		{
			return contextViewModel != null && DevianceContextEntityId != null;
		}

		/// <summary>
		/// Manually override this to return ViewModel you want to pass as arguments to "ExecuteOperation"
		/// Default  to return itself
		/// </summary>
		protected virtual IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel)
		{
			// This is an iterator, so the input sequence is produced lazily when the operation
			// reads it.
			yield return contextViewModel;
		}

		protected virtual List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			return new List<ViewModel>() { contextViewModel };
		}

		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The operation runs before the next view is queried; with async execution the query
			// may see the state from before the operation.
			Execute(contextViewModel, GetExecuteAsync(contextViewModel));

			TNextViewModel viewModelToProceed = QueryViewModelToProceed(contextViewModel);
			ShowViewToProceed(viewModelToProceed);
		}

		public virtual ViewModel Execute(ViewModel contextViewModel, bool executeAsync)
		{
			IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel);
			List<ViewModel> viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

			// The operation targets DevianceContextEntityId and refreshes the view models listed
			// by GetViewModelsToRefresh, by default the context alone.
			return ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, this.DevianceContextEntityId, inputViewModels, viewModelsToRefresh, executeAsync: executeAsync);
		}

		/// <summary>
		/// Override to 
		///		QueryViewModel
		///		Prepare action if necessary
		/// </summary>
		public virtual TNextViewModel QueryViewModelToProceed(ViewModel contextViewModel) { return ViewModelService.QueryViewModel<TNextViewModel>(DevianceContextEntityId, NextViewModelQueryDepth); }

		/// <summary>
		/// Override to
		///		Set view of ViewModel to proceed (to be shown)
		///		Show that view
		/// </summary>
		protected virtual void ShowViewToProceed(TNextViewModel viewModelToProceed)
		{
			if (viewModelToProceed == null) { return; }
			ViewModelService.ViewService.Show(viewModelToProceed);
		}
	}

	#endregion

	#endregion
}
