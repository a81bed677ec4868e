/*
 * Holds the state behind a dialog that lists history entries, as a view model built from
 * UseCaseHistoryDialogData. CopyFromViewData copies the name and passes the data's entry list to a
 * private collection of UseCaseHistoryEntryViewModel. The public HistoryEntries wraps that
 * collection read-only, so CreateItemInHistoryEntries and RemoveItemFromHistoryEntries are the way
 * to change it. GetChildren and AddChild report and accept the same entries for the framework's
 * tree handling, and each child accepted by AddChild gets this model as parent. Two outcome flags,
 * a status text and a busy flag serve as plain bindable properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels
{
	/// <summary>
	/// The data type named here is the one CopyFromViewData casts to, so they must change together.
	/// </summary>
	[ViewModelAttribute(typeof(UseCaseHistoryDialogData))]
	public class UseCaseHistoryDialogModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private bool _operationSucceeded;
		public System.Boolean OperationSucceeded
		{
			get
			{
				return _operationSucceeded;
			}
			// Notifies on every assignment, whether or not the value changed, unlike
			// IsRevisionCommandWorking.
			set
			{
				_operationSucceeded = value;
				FirePropertyChanged("OperationSucceeded");
			}
		}
		private bool _operationFailed;
		public System.Boolean OperationFailed
		{
			get
			{
				return _operationFailed;
			}
			set
			{
				_operationFailed = value;
				FirePropertyChanged("OperationFailed");
			}
		}
		private string _operationStatus;
		public System.String OperationStatus
		{
			get
			{
				return _operationStatus;
			}
			set
			{
				_operationStatus = value;
				FirePropertyChanged("OperationStatus");
			}
		}
		private bool _isRevisionCommandWorking;
		public System.Boolean IsRevisionCommandWorking
		{
			get
			{
				return _isRevisionCommandWorking;
			}
			set
			{
				// Only a real change is stored and notified, so setting the same value twice
				// raises one event.
				if(_isRevisionCommandWorking!=value)
				{
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}
		/// <summary>
		/// Readonly since the HistoryEntries wrapper is bound to this instance; a new collection
		/// here would not reach it.
		/// </summary>
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseHistoryEntryViewModel> _historyEntries = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseHistoryEntryViewModel>();
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var childrenLinks = base.GetChildren();
			// Entries follow the base children, cast up to ViewModel, in collection order.
			childrenLinks.AddRange(_historyEntries.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return childrenLinks;
		}
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			// The string must match the public property name. A child under it must be a
			// UseCaseHistoryEntryViewModel, or the cast throws InvalidCastException.
			if (propertyName == "HistoryEntries")
			{
			    _historyEntries.Add((Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseHistoryEntryViewModel)(childViewModel));
			}
			else
			{
			    base.AddChild(childViewModel, propertyName);
			}
			// Runs for both branches, so children routed to the base class are parented here as
			// well.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if any other data type is passed in.
			var viewDataCasted = (UseCaseHistoryDialogData)viewData;
			// The internal setter raises the notification only when the name differs.
			Name = viewDataCasted.Name;
			// This model is passed as owner, the same owner CreateItemInHistoryEntries uses.
			_historyEntries.CopyFromViewDataCollection(this, viewDataCasted.HistoryEntries);
		}
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields one id when EntityId is set and an empty sequence when it is null.
			if (this.EntityId != null)		yield return this.EntityId;
		}
	    
	    /// <summary>
	    /// History entries for this model.
	    /// </summary>
		public ReadOnlyObservableCollection<UseCaseHistoryEntryViewModel> HistoryEntries { get; private set; }
		
		
	    /// <summary>
	    /// Initializes a new instance of the UseCaseHistoryDialogModel class.
	    /// </summary>
		public UseCaseHistoryDialogModel()
		{
		    // Change events on the private collection are relayed through this wrapper, so
		    // bindings on HistoryEntries see every add and remove.
		    HistoryEntries =
		        new ReadOnlyObservableCollection<UseCaseHistoryEntryViewModel>(_historyEntries);
		}
		
		/// <summary>
		/// Create new model for HistoryEntries collection.
		/// </summary>
		/// <param name="localInitialization">if true, the new model is localInitialized.</param>
		/// <returns>The new model.</returns>
		public UseCaseHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
		{
		    UseCaseHistoryEntryViewModel childModel;
		    // True builds the entry here and runs InitNew with this dialog's EntityId and this
		    // dialog as parent. False lets ViewModelService create it.
		    if (localInitialization)
		    {
		        childModel = new UseCaseHistoryEntryViewModel();
		        childModel.InitNew(EntityId, this);
		    }
		    else
		    {
		        childModel = ViewModelService.InitViewModel<UseCaseHistoryEntryViewModel>(this, 0, null);
		    }
		    // Both paths add the entry first, so it is already in HistoryEntries when returned.
		    _historyEntries.Add(this, childModel);
		    return childModel;
		}
		
		/// <summary>
		/// Remove an item from HistoryEntries collection.
		/// </summary>
		/// <param name="item">the item to be removed.</param>
		public void RemoveItemFromHistoryEntries(UseCaseHistoryEntryViewModel item)
		{
		    // Returns nothing, so a caller cannot learn whether the item was present.
		    _historyEntries.Remove(item);
		}
		
	    #region Forms ILS Properties
	
	    public string Name
		{
		    get
		    {
		        return _name;
		    }
		    internal set
		    {
		        // String inequality compares content, so assigning an equal copy raises no event.
		        if (_name != value)
		        {
		            _name = value;
		            FirePropertyChanged("Name");
		        }
		    }
		}
		private string _name;
	#endregion
	}
}
