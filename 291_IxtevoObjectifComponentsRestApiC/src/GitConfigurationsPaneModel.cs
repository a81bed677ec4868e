/*
 * View model for the pane that lists Git configurations. The items live in a private
 * ViewModelCollection, which GitConfigurations exposes through a read-only observable wrapper, so
 * views follow additions and removals. Changes go only through CreateItemInGitConfigurations,
 * RemoveItemFromGitConfigurations or AddChild. The framework sees the items as children through
 * GetChildren and ObserveChildren. InitializeViewModel queries the pane by entity id and makes it
 * read-only when there is no write access or when it is a revision.
 */
namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels
{
	using Ixtevo.RiaFramework.RiaViewModel.Handler;
	using Ixtevo.RiaFramework.RiaViewModel.Commands;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaViewModel;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
	using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Xml.Linq;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

	[ViewModel(typeof(GitConfigurationsPaneData))]
	public class GitConfigurationsPaneModel : ValidatingViewModel, IExtendedInitializingView
	{
        /// <summary>
        /// The single store of items; the wrapper built in the constructor reads from it directly.
        /// </summary>
        private readonly ViewModelCollection<GitConfigurationViewModel> _gitConfigurations = new ViewModelCollection<GitConfigurationViewModel>();
	    private bool _isReadOnly;

        #region Generated Properties

        public ReadOnlyObservableCollection<GitConfigurationViewModel> GitConfigurations
		{ 
			get; 
            private set;
		}

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Unlike the dialog properties, this setter raises a notification even when the value
            // is unchanged.
            set 
            {
                _isReadOnly = value;
                FirePropertyChanged("IsReadOnly");
            }
        }

        #endregion

		public GitConfigurationViewModel CreateItemInGitConfigurations(bool localInitialization)
		{
			GitConfigurationViewModel newItem;
			// When true, the item is built here with this pane's EntityId and with the pane as its
			// parent; when false, ViewModelService initializes it. Either way it is added with the
			// pane as owner.
			if (localInitialization)
			{
				newItem = new GitConfigurationViewModel();
				newItem.InitNew(this.EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<GitConfigurationViewModel>(this);
			}

			this._gitConfigurations.Add(this, newItem);
			return newItem;
		}

		public void RemoveItemFromGitConfigurations(GitConfigurationViewModel item)
		{
			this._gitConfigurations.Remove(item);
		}

        public GitConfigurationsPaneModel()
        {
            // Created once over the same collection, so later Add and Remove calls show through
            // the wrapper.
            GitConfigurations = new ReadOnlyObservableCollection<GitConfigurationViewModel>(_gitConfigurations);
            ObserveChildren(_gitConfigurations);
        }

        #region Validation

        protected override void Validate()
        {
            ValidateGitConfigurations();
            ValidateIsReadOnly();
        }

        private void ValidateGitConfigurations()
        {
            string validationError = null;
            SetValidationError("GitConfigurations", validationError);
        }

        #endregion

        protected override List<ViewModel> GetChildren()
	    {
	        List<ViewModel> children = base.GetChildren();
			children.AddRange(_gitConfigurations.Cast<ViewModel>());
	        return children;
	    }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Only the "GitConfigurations" property name goes to the local list, and other names
            // go to the base. The parent is set in both branches.
            if (propertyName == "GitConfigurations")
            {
                this._gitConfigurations.Add((GitConfigurationViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (GitConfigurationsPaneData)viewData;
		    this._gitConfigurations.CopyFromViewDataCollection(this, castedViewData.GitConfigurations);
		}

		protected override void CopyToViewData(ViewData viewData)
		{
			var castedViewData = (GitConfigurationsPaneData)viewData;
		    // Replaces the view data's collection with one built from the current items.
		    castedViewData.GitConfigurations = this._gitConfigurations.GetViewDataCollection<GitConfigurationViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

        /// <summary>
        /// The XML argument is not read. The instance returned is the one queried by this pane's
        /// EntityId, and this method only ever sets it to read-only, never back.
        /// </summary>
        public ViewModel InitializeViewModel(XElement additionalSerializationInfo)
        {
            var viewModel = ViewModelService.QueryViewModel<GitConfigurationsPaneModel>(this.EntityId);

            if (!viewModel.HasWriteAccessKind || viewModel.IsRevisionViewModel)
            {
                viewModel.IsReadOnly = true;
            }

            return viewModel;
        }

        public XElement GetAdditionalSerializationInfo()
        {
            // No extra state is serialized for this pane.
            return null;
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError("IsReadOnly", validationError);
        }
    }
}
