/*
 * Holds the state behind a dialog that lists history entries, as a view model built from
 * UseCaseDiagramHistoryDialogData. CopyFromViewData copies the name and passes the data's entry
 * list to a private collection of UseCaseDiagramHistoryEntryModel. Callers see that collection
 * only through the read-only HistoryEntries and change it through CreateItemInHistoryEntries and
 * RemoveItemFromHistoryEntries. GetChildren and AddChild report and accept the same entries for
 * the framework's tree handling, with each child accepted by AddChild parented to this model.
 * Status flags, a status text, a busy flag and a LastOpenedDiagram reference are kept for bindings
 * and callers.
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
	/// CopyFromViewData casts to the data type named here; changing one means changing the other.
	/// </summary>
	[ViewModelAttribute(typeof(UseCaseDiagramHistoryDialogData))]
	public class UseCaseDiagramHistoryDialogModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private bool _operationSucceeded;
		public System.Boolean OperationSucceeded
		{
			get
			{
				return _operationSucceeded;
			}
			// Raises the notification on every assignment, even when the value is unchanged.
			// IsRevisionCommandWorking is the only status property that checks first.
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
				// Stores and notifies only on a real change, so a repeated value raises one event.
				if(_isRevisionCommandWorking!=value)
				{
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}
		/// <summary>
		/// Readonly because the HistoryEntries wrapper holds this very instance; a replacement
		/// collection would not show through it.
		/// </summary>
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramHistoryEntryModel> _historyEntries = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramHistoryEntryModel>();
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var childrenLinks = base.GetChildren();
			// The entries come after the base children, each cast up to ViewModel, in collection
			// order.
			childrenLinks.AddRange(_historyEntries.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return childrenLinks;
		}
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			// The string must match the public property name. A child under it that is not a
			// UseCaseDiagramHistoryEntryModel makes the cast throw InvalidCastException.
			if (propertyName == "HistoryEntries")
			{
			    _historyEntries.Add((Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.UseCaseDiagramHistoryEntryModel)(childViewModel));
			}
			else
			{
			    base.AddChild(childViewModel, propertyName);
			}
			// Runs for both branches, so base-handled children also get this model as parent.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if another data type is passed in.
			var viewDataCasted = (UseCaseDiagramHistoryDialogData)viewData;
			// The internal setter notifies only when the name actually changes.
			Name = viewDataCasted.Name;
			// This model is the owner here, as it is for entries added by
			// CreateItemInHistoryEntries.
			_historyEntries.CopyFromViewDataCollection(this, viewDataCasted.HistoryEntries);
		}
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields one id when EntityId is set and nothing when it is null.
			if (this.EntityId != null)		yield return this.EntityId;
		}
	    
	    /// <summary>
	    /// History entries for this model.
	    /// </summary>
		public ReadOnlyObservableCollection<UseCaseDiagramHistoryEntryModel> HistoryEntries { get; private set; }
		
		
	    /// <summary>
	    /// Initializes a new instance of the UseCaseDiagramHistoryDialogModel class.
	    /// </summary>
		public UseCaseDiagramHistoryDialogModel()
		{
		    // The wrapper relays change events from the private collection, so bindings on
		    // HistoryEntries track adds and removes.
		    HistoryEntries =
		        new ReadOnlyObservableCollection<UseCaseDiagramHistoryEntryModel>(_historyEntries);
		}
		
		/// <summary>
		/// Create new model for HistoryEntries collection.
		/// </summary>
		/// <param name="localInitialization">if true, the new model is localInitialized.</param>
		/// <returns>The new model.</returns>
		public UseCaseDiagramHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
		{
		    UseCaseDiagramHistoryEntryModel childModel;
		    // True creates the entry here and initialises it with this dialog's EntityId and this
		    // dialog as parent. False leaves creation to ViewModelService.
		    if (localInitialization)
		    {
		        childModel = new UseCaseDiagramHistoryEntryModel();
		        childModel.InitNew(EntityId, this);
		    }
		    else
		    {
		        childModel = ViewModelService.InitViewModel<UseCaseDiagramHistoryEntryModel>(this, 0, null);
		    }
		    // Both paths add the entry before returning it, so callers receive an entry that is
		    // already listed.
		    _historyEntries.Add(this, childModel);
		    return childModel;
		}
		
		/// <summary>
		/// Remove an item from HistoryEntries collection.
		/// </summary>
		/// <param name="item">the item to be removed.</param>
		public void RemoveItemFromHistoryEntries(UseCaseDiagramHistoryEntryModel item)
		{
		    // Returns nothing, so removing an item that is not listed goes unreported.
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
		        // String comparison is by content, so an equal value raises no event.
		        if (_name != value)
		        {
		            _name = value;
		            FirePropertyChanged("Name");
		        }
		    }
		}
		private string _name;
		/// <summary>
		/// A plain auto-property: it raises no change notification, CopyFromViewData does not fill
		/// it, and GetChildren does not report it.
		/// </summary>
		public ViewModel LastOpenedDiagram { get; set;}
	#endregion
	}
}
