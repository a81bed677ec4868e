/*
 * Scalar part of the history dialog view model: operation status flags, a revision-busy flag and a
 * name, each raising change notification, plus loading from ElementGroupHistoryDialogData. Loading
 * sets Name and synchronises the history entries; nothing is copied back to view data here.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels
{
	/* ReadWrite1 part for class ElementGroupHistoryDialogModel */

	[ViewModel(typeof(ElementGroupHistoryDialogData))]
	public partial class ElementGroupHistoryDialogModel : Ixtevo.RiaFramework.RiaViewModel.ViewModel
	{
		private bool _operationSucceeded;
		private bool _operationFailed;
		private string _operationStatus;
		private bool _isRevisionCommandWorking;
		private string _name;
		public bool OperationSucceeded
		{
			get { return _operationSucceeded; }
			set
			{
					// There is no equality guard, so every assignment raises OperationSucceeded,
					// even when the value is unchanged.
					_operationSucceeded = value;
					FirePropertyChanged("OperationSucceeded");
			}
		}


		public bool OperationFailed
		{
			get { return _operationFailed; }
			set
			{
					// Also notifies on every set, whether or not the value changed.
					_operationFailed = value;
					FirePropertyChanged("OperationFailed");
			}
		}


		public string OperationStatus
		{
			get { return _operationStatus; }
			set
			{
					// Notifies unconditionally, like the two flags above.
					_operationStatus = value;
					FirePropertyChanged("OperationStatus");
			}
		}


		public bool IsRevisionCommandWorking
		{
			get { return _isRevisionCommandWorking; }
			set
			{
				// Unlike the operation properties, this one notifies only on an actual change.
				if (_isRevisionCommandWorking != value)
				{
					_isRevisionCommandWorking = value;						
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}


		public string Name
		{
			get { return _name; }
			// Only code in this assembly, such as CopyFromViewData, can change the name.
			internal set
			{
				if (_name != value)
				{
					_name = value;						
					FirePropertyChanged("Name");
				}
			}
		}
	protected override void CopyFromViewData(ViewData viewData)
	{
		var elementGroupHistoryDialogData = (ElementGroupHistoryDialogData)viewData;
		Name = elementGroupHistoryDialogData.Name;
		_historyEntries.CopyFromViewDataCollection(this, elementGroupHistoryDialogData.HistoryEntries);
	}

	/// <summary>
	/// Yields EntityId alone, or nothing when it is null.
	/// </summary>
	protected override IEnumerable<EntityId> GetObservedEntityIds()
	{
		if (EntityId != null) 
		{
			yield return EntityId;                        
		}
	}}
}
