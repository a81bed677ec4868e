using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	/// <summary>
	/// Form control hosting a goal's descriptive links; it adds one data extension child to the
	/// labeled form control base.
	/// </summary>
	[ViewModel(typeof(FormControlChildGoalDescriptiveLinksViewData))]
	public class FormControlChildGoalDescriptiveLinksViewModel : FormControlLabeledViewModel, IFormCustomControlViewModel
	{
		public FormControlChildGoalDescriptiveLinksViewModel()
		{
		}
		protected override void Validate()
		{
			// Base validation runs first, so label errors are set before this control's own check.
			base.Validate();
            ValidateFormDataExtensionChildGoalDescriptiveLinksView();
        }
        private void ValidateFormDataExtensionChildGoalDescriptiveLinksView()
        {
            string validationError = null;

            SetValidationError("FormDataExtensionChildGoalDescriptiveLinksView", validationError);
        }

        FormDataExtensionChildGoalDescriptiveLinksViewModel _formDataExtensionChildGoalDescriptiveLinksView;
        public FormDataExtensionChildGoalDescriptiveLinksViewModel FormDataExtensionChildGoalDescriptiveLinksView 
        {
            get {
                return _formDataExtensionChildGoalDescriptiveLinksView;
            }
            set {
                if (_formDataExtensionChildGoalDescriptiveLinksView != value) {
                    _formDataExtensionChildGoalDescriptiveLinksView = value;
                    // A null value is accepted and simply drops the child without reparenting.
                    _formDataExtensionChildGoalDescriptiveLinksView ?.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged("FormDataExtensionChildGoalDescriptiveLinksView");
                }
            }
        }
        protected override List<ViewModel> GetChildren() => base.GetChildren()
            .And(_formDataExtensionChildGoalDescriptiveLinksView);



        /// <summary>
        /// Direct field assignment skips the setter, so rebuilding a child raises no validation or
        /// change event.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName) {
                case "FormDataExtensionChildGoalDescriptiveLinksView":
                    _formDataExtensionChildGoalDescriptiveLinksView = (FormDataExtensionChildGoalDescriptiveLinksViewModel)childViewModel;
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }




		protected override void CopyFromViewData(ViewData viewData)
		{
			// The base copy must come first so labels and shared state are in place before the
			// child is resolved.
			base.CopyFromViewData(viewData);
			var data = (FormControlChildGoalDescriptiveLinksViewData)viewData;
            // GetOrCreate may hand back an existing child model, in which case the setter's
            // reference check suppresses the change event.
            FormDataExtensionChildGoalDescriptiveLinksView = data.FormDataExtensionChildGoalDescriptiveLinksView != null ? ViewModelFactory.GetOrCreate<FormDataExtensionChildGoalDescriptiveLinksViewModel>(this, data.FormDataExtensionChildGoalDescriptiveLinksView) : null;
        }

        protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
            ((FormControlChildGoalDescriptiveLinksViewData)viewData).FormDataExtensionChildGoalDescriptiveLinksView = FormDataExtensionChildGoalDescriptiveLinksView?.GetViewData<FormDataExtensionChildGoalDescriptiveLinksViewData>();
        }



		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
			// This control's own entity is yielded before the entities the base observes.
			foreach (var entityId in base.GetObservedEntityIds()) yield return entityId;
		}

        #region IFormCustomControlViewModel members
        /// <summary>
        /// The label starts at the top; only the left and top label positions are offered as
        /// frequent choices.
        /// </summary>
        public override LabelLocationKind? GetInitialVisibleLabel => new LabelLocationKind?(LabelLocationKind.Top);

        public override List<string> FrequentlyUsedCollectionProperties => new List<string>() { "Labels.Left", "Labels.Top" };
		public override string DefaultPropertyFromCollectionProperties => "Labels.Top";
		/// <summary>
		/// The control stretches both ways, so the list can grow to fill its form cell.
		/// </summary>
		public override StretchingKind PreferedStretching => StretchingKind.Both;
		#endregion
	}
}
