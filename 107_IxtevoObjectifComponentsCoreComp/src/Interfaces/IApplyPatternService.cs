using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
	/// <summary>
	/// Applies patterns to a context, either through a setting dialog or directly without one.
	/// </summary>
	public interface IApplyPatternService
	{
		/// <summary>
		/// Ermittelt, ob das Anwenden eines Musters auf den übergebenen zulässig ist.
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <returns></returns>
		bool CanApplyTo(ViewModel contextViewModel);

		/// <summary>
		/// Ermittelt, ob das Anwenden eines Musters auf den übergebenen zulässig ist.
		/// </summary>
		/// <param name="contextEntityId"></param>
		/// <returns></returns>
		bool CanApplyTo(EntityId contextEntityId);

		/// <summary>
		/// Holt die zu verwendenden Patterns für den gegebenen Kontext.
		/// </summary>
		/// <param name="contextViewModel"></param>
		/// <returns></returns>
		SimpleElementsViewModel GetAllRefinePatternsForContext(ViewModel contextViewModel);

		/// <summary>
		/// Unlike GetAllRefinePatternsForContext, this returns every pattern for the context, not
		/// only refine patterns.
		/// </summary>
		SimpleElementsViewModel GetAllPatternsForContext(ViewModel contextViewModel);

		ViewModel QueryPatternSettingDialog(EntityId devianceContextEntityId, EntityId patternId, ViewModel contextViewModel);

		void ExecuteApplyPatternOperation(ViewModel contextViewModel);

		/// <summary>
		/// Takes the finished apply task so errors from the asynchronous operation can be handled
		/// afterwards.
		/// </summary>
		void ProcessApplyPatternOperationErrors(Task applyPatternTask);

		void ExecuteCommandAfterApplyPatternOperation(ViewModel patternSettingDialog);

		/// <summary>
		/// Overload that also takes the apply task, for follow-up work after asynchronous
		/// application.
		/// </summary>
		void ExecuteCommandAfterApplyPatternOperation(ViewModel patternSettingDialog, Task applyPatternTask);

		/// <summary>
		/// The Try methods report through their result whether application without a dialog was
		/// possible.
		/// </summary>
		bool TryConfigureForApplyWithoutDialog(ViewModel contextViewModel);

		bool TryApplyPatternWithoutDialog(ViewModel contextViewModel);

		string GetRedirectControllerName();

		string GetRedirectControllerActionName();

		/// <summary>
		/// The instance id may be null when there is no command context view model.
		/// </summary>
		IDictionary<string, object> GetRedirectedControllerActionParams(EntityId devianceEntityId, EntityId patternEntityId, long? commandContextViewModelInstanceId);
	}
}
