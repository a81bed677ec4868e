/*
 * Holds the state behind a dialog that lists history entries, as a view model built from
 * PersonaScenarioHistoryDialogData. CopyFromViewData copies the name and passes the data's entry
 * list to a private collection of PersonaScenarioHistoryEntryModel. The public HistoryEntries is a
 * read-only wrapper over that collection, so callers edit the list only through
 * CreateItemInHistoryEntries and RemoveItemFromHistoryEntries. GetChildren and AddChild report and
 * accept the same entries for the framework's tree handling, and each child accepted by AddChild
 * gets this model as parent. Success, failure, status text and a busy flag are plain bindable
 * properties.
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
	/// CopyFromViewData casts to the data type named here, so the two must stay in step.
	/// </summary>
	[ViewModelAttribute(typeof(PersonaScenarioHistoryDialogData))]
	public class PersonaScenarioHistoryDialogModel
		: Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private bool _operationSucceeded;
		public System.Boolean OperationSucceeded
		{
			get
			{
				return _operationSucceeded;
			}
			// Notifies on every assignment, even an unchanged one, unlike the
			// IsRevisionCommandWorking setter.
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
				// Only a real change is stored and notified. Repeating the same value raises no
				// further event.
				if(_isRevisionCommandWorking!=value)
				{
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}
		/// <summary>
		/// Readonly because HistoryEntries wraps this exact instance from the constructor onward.
		/// Replacing it would leave the wrapper on the old list.
		/// </summary>
		private readonly Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioHistoryEntryModel> _historyEntries = new Ixtevo.RiaFramework.RiaViewModel.ViewModelCollection<Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioHistoryEntryModel>();
		protected override System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewModel.ViewModel> GetChildren()
		{
			var childrenLinks = base.GetChildren();
			// Entries are cast up to ViewModel and follow the base children, in collection order.
			childrenLinks.AddRange(_historyEntries.Cast<Ixtevo.RiaFramework.RiaViewModel.ViewModel>());
			return childrenLinks;
		}
		protected override void AddChild(Ixtevo.RiaFramework.RiaViewModel.ViewModel childViewModel, string propertyName)
		{
			// The string must match the public property name. Anything passed under it must be a
			// PersonaScenarioHistoryEntryModel, or the cast throws InvalidCastException.
			if (propertyName == "HistoryEntries")
			{
			    _historyEntries.Add((Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.PersonaScenarioHistoryEntryModel)(childViewModel));
			}
			else
			{
			    base.AddChild(childViewModel, propertyName);
			}
			// Runs after both branches, so children handled by the base class are parented here
			// too.
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			// Throws InvalidCastException if the data passed in is of another type.
			var viewDataCasted = (PersonaScenarioHistoryDialogData)viewData;
			// The internal setter skips the notification when the name is unchanged.
			Name = viewDataCasted.Name;
			// This model is passed as owner, matching the owner used by
			// CreateItemInHistoryEntries.
			_historyEntries.CopyFromViewDataCollection(this, viewDataCasted.HistoryEntries);
		}
		protected override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewData.EntityId> GetObservedEntityIds()
		{
			// Yields either one id or, when EntityId is null, nothing.
			if (this.EntityId != null)		yield return this.EntityId;
		}
	    
	    /// <summary>
	    /// History entries for this model.
	    /// </summary>
		public ReadOnlyObservableCollection<PersonaScenarioHistoryEntryModel> HistoryEntries { get; private set; }
		
		
	    /// <summary>
	    /// Initializes a new instance of the PersonaScenarioHistoryDialogModel class.
	    /// </summary>
		public PersonaScenarioHistoryDialogModel()
		{
		    // The wrapper relays the private collection's change events, so bindings on
		    // HistoryEntries follow every add and remove.
		    HistoryEntries =
		        new ReadOnlyObservableCollection<PersonaScenarioHistoryEntryModel>(_historyEntries);
		}
		
		/// <summary>
		/// Create new model for HistoryEntries collection.
		/// </summary>
		/// <param name="localInitialization">if true, the new model is localInitialized.</param>
		/// <returns>The new model.</returns>
		public PersonaScenarioHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
		{
		    PersonaScenarioHistoryEntryModel childModel;
		    // True builds the entry here and calls InitNew with this dialog's EntityId and this
		    // dialog as parent. False hands creation to ViewModelService.
		    if (localInitialization)
		    {
		        childModel = new PersonaScenarioHistoryEntryModel();
		        childModel.InitNew(EntityId, this);
		    }
		    else
		    {
		        childModel = ViewModelService.InitViewModel<PersonaScenarioHistoryEntryModel>(this, 0, null);
		    }
		    // Both paths add the entry before returning it, so it is already visible through
		    // HistoryEntries.
		    _historyEntries.Add(this, childModel);
		    return childModel;
		}
		
		/// <summary>
		/// Remove an item from HistoryEntries collection.
		/// </summary>
		/// <param name="item">the item to be removed.</param>
		public void RemoveItemFromHistoryEntries(PersonaScenarioHistoryEntryModel item)
		{
		    // Returns nothing, so an item that was not in the list goes unreported.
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
		        // String inequality compares content, so an equal string raises no event.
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
