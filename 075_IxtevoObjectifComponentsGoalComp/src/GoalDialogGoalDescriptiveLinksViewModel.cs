using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels {
	/// <summary>
	/// Dialog listing a goal's descriptive links, with the selected link and a read-only flag.
	/// </summary>
	[ViewModel(typeof(GoalDialogGoalDescriptiveLinksViewData))]
	public class GoalDialogGoalDescriptiveLinksViewModel : ValidatingViewModel {

		private readonly ViewModelCollection<GoalDescriptiveLinkViewModel> _childGoalDescriptiveLinks = new ViewModelCollection<GoalDescriptiveLinkViewModel>();
		/// <summary>
		/// The public view is read-only; items change only through the create and remove methods or
		/// through view-data copying.
		/// </summary>
		public ReadOnlyObservableCollection<GoalDescriptiveLinkViewModel> ChildGoalDescriptiveLinks { get; private set; }
		public GoalDescriptiveLinkViewModel CreateItemInChildGoalDescriptiveLinks(bool localInitialization) {
			GoalDescriptiveLinkViewModel result;
			// Local initialization builds the item against this dialog's entity; otherwise the
			// view model service initializes it.
			if (localInitialization) {
				result = new GoalDescriptiveLinkViewModel();
				result.InitNew(EntityId, this);
			}
			else result = ViewModelService.InitViewModel<GoalDescriptiveLinkViewModel>(this);
			// The new item is appended at the end and returned so the caller can fill it in.
			_childGoalDescriptiveLinks.Add(this, result);
			return result;
		}
		public void RemoveItemFromChildGoalDescriptiveLinks(GoalDescriptiveLinkViewModel item) {
			_childGoalDescriptiveLinks.Remove(item);
		}
		public GoalDialogGoalDescriptiveLinksViewModel() {
			ChildGoalDescriptiveLinks = new ReadOnlyObservableCollection<GoalDescriptiveLinkViewModel>(_childGoalDescriptiveLinks);
			// Must follow the wrapper's creation so that changes in the children are observed from
			// the start.
			ObserveChildren(_childGoalDescriptiveLinks);
		}

		protected override void Validate()
		{
			ValidateChildGoalDescriptiveLinks();
			ValidateSelectedDescriptiveUrl();
			ValidateIsReadOnly();
		}
        private void ValidateChildGoalDescriptiveLinks()
		{
			string validationError = null;

			SetValidationError("ChildGoalDescriptiveLinks", validationError);
		}

        protected override List<ViewModel> GetChildren() => base.GetChildren().And(_childGoalDescriptiveLinks);

		protected override void AddChild(ViewModel childViewModel, string propertyName) {
			switch (propertyName) {
				case "ChildGoalDescriptiveLinks":
					_childGoalDescriptiveLinks.Add((GoalDescriptiveLinkViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData) {
			var data = (GoalDialogGoalDescriptiveLinksViewData)viewData;
			// The collection is rebuilt from the view data; the selection and read-only flag are
			// left as they are.
			_childGoalDescriptiveLinks.CopyFromViewDataCollection(this, data.ChildGoalDescriptiveLinks);
		}

		protected override void CopyToViewData(ViewData viewData) {
			((GoalDialogGoalDescriptiveLinksViewData)viewData).ChildGoalDescriptiveLinks  =_childGoalDescriptiveLinks.GetViewDataCollection < GoalDescriptiveLinkViewData >();
		}


		protected override IEnumerable<EntityId> GetObservedEntityIds() {
			if (EntityId != null) yield return EntityId;
		}
		GoalDescriptiveLinkViewModel _selectedDescriptiveUrl;
		public GoalDescriptiveLinkViewModel SelectedDescriptiveUrl 
		{ 
			get
			{
				return _selectedDescriptiveUrl;
			}
			set
			{
				if (_selectedDescriptiveUrl != value)
				{
					_selectedDescriptiveUrl = value;
					// The second argument is false, unlike the other setters, which call
					// FirePropertyChanged with a single argument.
					FirePropertyChanged("SelectedDescriptiveUrl", false);
				}
			}
		}

		bool _isReadOnly;

		public bool IsReadOnly 
		{ 
			get
			{
				return _isReadOnly;
			}
			set
			{
				if (_isReadOnly != value)
				{
					_isReadOnly = value;
					FirePropertyChanged("IsReadOnly", false);
				}
			}
		}

		private void ValidateSelectedDescriptiveUrl() {
			string validationError = null;

			SetValidationError("SelectedDescriptiveUrl", validationError);
		}

		private void ValidateIsReadOnly() {
			string validationError = null;

			SetValidationError("IsReadOnly", validationError);
		}
	}
}
