using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// ViewModel class for source file history dialog.
    /// </summary>
	[ViewModel(typeof(SourceFileHistoryDialogData))]
    public class SourceFileHistoryDialogModel : ViewModel
    {
		/// <summary>
		/// Kept private and writable so that all changes go through the create, remove and copy
		/// methods; the UI sees it only through the read-only wrapper.
		/// </summary>
		private readonly ViewModelCollection<SourceFileHistoryEntryViewModel> _historyEntries = new ViewModelCollection<SourceFileHistoryEntryViewModel>();

		private string _name;

		/// <summary>
        /// Name of the referenced file.
        /// </summary>
        public string Name
		{
			get
			{
				return _name;
			}
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged("Name");
				}
			}
		}

		/// <summary>
        /// The content of the history entries.
        /// </summary>
		public ReadOnlyObservableCollection<SourceFileHistoryEntryViewModel> HistoryEntries
		{
			get;
			private set;
		}

		/// <summary>
        /// Creates a new item in the History entries list.
        /// </summary>
        /// <param name="localInitialization">entity is created on client side and not yet created on server.</param>
        /// <returns>The created item.</returns>
		public SourceFileHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
			SourceFileHistoryEntryViewModel item;
			// Locally created items are initialised with this dialog's EntityId; server-backed
			// items are set up by the view model service instead.
			if(localInitialization)
            {
				item = new SourceFileHistoryEntryViewModel();
				item.InitNew(EntityId, this);
            }
			else
            {
				item = ViewModelService.InitViewModel<SourceFileHistoryEntryViewModel>(this);
            }
			// The owner is passed along with the item, so the entry is attached to this dialog as
			// it is added.
			_historyEntries.Add(this, item);
			return item;
		}

		/// <summary>
        /// Removes the given item from the History entries list.
        /// </summary>
        /// <param name="item">Item to remove.</param>
		public void RemoveItemFromHistoryEntries(SourceFileHistoryEntryViewModel item)
		{
			_historyEntries.Remove(item);
		}

        /// <summary>
        /// Constructor.
        /// </summary>
		public SourceFileHistoryDialogModel()
		{
			// The wrapper is a live view over the private list, so additions and removals reach
			// bindings without replacing HistoryEntries.
			HistoryEntries = new ReadOnlyObservableCollection<SourceFileHistoryEntryViewModel>(_historyEntries);
		}

        /// <summary>
        /// Gets all direct children (stored in properties) of this view model. 
        /// </summary>
        /// <returns>All direct children.</returns>
        protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> list = base.GetChildren();
			list.AddRange(from v in _historyEntries
				select v);
			return list;
		}

        /// <summary>
        /// Adds <paramref name="childViewModel"/> as child to <paramref name="propertyName"/> of this view model without knowing
        /// the type of childViewModel or the property.
        /// </summary>
        /// <param name="childViewModel">The <see cref="T:Ixtevo.RiaFramework.RiaViewModel.ViewModel" /> to be added.</param>
        /// <param name="propertyName">The property of this view model where the child is added.</param>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			// The string must match the property name exactly; any other name falls through to the
			// base class.
			if (propertyName == "HistoryEntries")
			{
				_historyEntries.Add((SourceFileHistoryEntryViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			// The parent is set for every child, including ones the base class handled, so the
			// tree stays consistent whichever branch ran.
			childViewModel.SetParentViewModel(this);
		}

        /// <summary>
        /// Copies all scalar properties from <paramref name="viewData" /> to this viewmodel.
        /// </summary>
        /// <param name="viewData">The ViewData.</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
			SourceFileHistoryDialogData sourceFileHistoryDialogData = (SourceFileHistoryDialogData)viewData;
			Name = sourceFileHistoryDialogData.Name;
			// Entries are synchronised from the server collection rather than appended, with this
			// dialog passed as owner of any entries created.
			_historyEntries.CopyFromViewDataCollection(this, sourceFileHistoryDialogData.HistoryEntries);
		}

        /// <summary>
        /// Gets all observed entity ids. 
        /// </summary>
        /// <returns>All observed entity ids.</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A model with no entity yet observes nothing, so an empty sequence is returned.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

		private bool _isRevisionCommandWorking;
		/// <summary>
        /// Indicates that a revision command is in progress.
        /// </summary>
        public bool IsRevisionCommandWorking
		{
			get
			{
				return _isRevisionCommandWorking;
			}
			set
			{
				// Setting the same value raises no notification, so repeated sets while a command
				// runs cause no UI churn.
				if (_isRevisionCommandWorking != value)
				{
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}

	}
}
