using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	/// <summary>
	/// Form data extension that carries the goal descriptive links dialog and sets its read-only
	/// state on load.
	/// </summary>
	[ViewModel(typeof(FormDataExtensionChildGoalDescriptiveLinksViewData))]
	public class FormDataExtensionChildGoalDescriptiveLinksViewModel : FormDataExtensionViewModel {
		public FormDataExtensionChildGoalDescriptiveLinksViewModel() {
		}
		protected override void Validate() {
			base.Validate();
            ValidateGoalDialogGoalDescriptiveLinksView();
        }

        protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			var data = (FormDataExtensionChildGoalDescriptiveLinksViewData)viewData;
            GoalDialogGoalDescriptiveLinksView = data.GoalDialogGoalDescriptiveLinksView != null ? ViewModelFactory.GetOrCreate<GoalDialogGoalDescriptiveLinksViewModel>(this, data.GoalDialogGoalDescriptiveLinksView) : null;
            // Read-only is only recomputed when the dialog has an entity; without one it keeps
            // whatever flag it already had.
            if (GoalDialogGoalDescriptiveLinksView?.EntityId != null)
            {
                // A revision view is always read-only; otherwise the dialog is read-only whenever
                // write access to its entity is missing.
                GoalDialogGoalDescriptiveLinksView.IsReadOnly = GoalDialogGoalDescriptiveLinksView.IsRevisionViewModel || !GoalDialogGoalDescriptiveLinksView.EntityId.HasWriteAccessKind();
            }
        }

        protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
            ((FormDataExtensionChildGoalDescriptiveLinksViewData)viewData).GoalDialogGoalDescriptiveLinksView = GoalDialogGoalDescriptiveLinksView?.GetViewData<GoalDialogGoalDescriptiveLinksViewData>();
        }

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			// Its own entity comes first, followed by those from the base.
			foreach (var entityId in base.GetObservedEntityIds()) yield return entityId;
		}

		GoalDialogGoalDescriptiveLinksViewModel _goalDialogGoalDescriptiveLinksView;
		public GoalDialogGoalDescriptiveLinksViewModel GoalDialogGoalDescriptiveLinksView 
		{
			get {
                return _goalDialogGoalDescriptiveLinksView;
            }
            set {
				if (_goalDialogGoalDescriptiveLinksView != value) {
					_goalDialogGoalDescriptiveLinksView = value;
					_goalDialogGoalDescriptiveLinksView ?.SetParentViewModel(this);
					Validate();
					FirePropertyChanged("GoalDialogGoalDescriptiveLinksView");
                }
            }
		}
		private void ValidateGoalDialogGoalDescriptiveLinksView()
		{
			string validationError = null;

			SetValidationError("GoalDialogGoalDescriptiveLinksView", validationError);
		}
        protected override List<ViewModel> GetChildren() => base.GetChildren()
            .And(_goalDialogGoalDescriptiveLinksView);



        /// <summary>
        /// This runs while the tree is rebuilt; the field is set without validation or
        /// notification.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "GoalDialogGoalDescriptiveLinksView":
					_goalDialogGoalDescriptiveLinksView = (GoalDialogGoalDescriptiveLinksViewModel)childViewModel;
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}
    }}
