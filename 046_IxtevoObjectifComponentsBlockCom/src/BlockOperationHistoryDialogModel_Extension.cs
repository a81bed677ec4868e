namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	/// <summary>
	/// ViewModel for <see cref="BlockOperationHistoryDialogData"/>
	/// </summary>
	public partial class BlockOperationHistoryDialogModel : ViewModel {
		/// <summary>
		/// Whether the operation succeeded
		/// </summary>
		private bool _operationSucceeded;

		/// <summary>
		/// Whether the operation failed
		/// </summary>
		private bool _operationFailed;

		/// <summary>
		/// Result of the operation
		/// </summary>
		private string _operationStatus;
		/// <summary>
		/// Whether the operation succeeded
		/// </summary>
		public bool OperationSucceeded {
			get {
				return _operationSucceeded;
			}
			set {
				// Unlike IsRevisionCommandWorking, this setter always raises the notification,
				// even when the value is unchanged.
				_operationSucceeded = value;
				this.FirePropertyChanged("OperationSucceeded");
			}
		}

		/// <summary>
		/// Whether the operation failed
		/// </summary>
		public bool OperationFailed {
			get {
				return _operationFailed;
			}
			set {
				// OperationSucceeded and OperationFailed are independent flags; nothing here keeps
				// them mutually exclusive.
				_operationFailed = value;
				this.FirePropertyChanged("OperationFailed");
			}
		}

		/// <summary>
		/// Possible result of the operation.
		/// </summary>
		public string OperationStatus {
			get {
				return _operationStatus;
			}
			set {
				// The notification is raised on every assignment, including setting the same
				// status twice.
				_operationStatus = value;
				this.FirePropertyChanged("OperationStatus");
			}
		}

		/// <summary>
		/// This value should be true while asynchronous task related to changing revisions is
		/// working. When true, view should disable
		/// </summary>
		private bool _isRevisionCommandWorking;

		/// <summary>
		/// This value should be true while asynchronous task related to changing revisions is
		/// working. When true, view should disable
		/// </summary>
		public bool IsRevisionCommandWorking {
			get {
				return _isRevisionCommandWorking;
			}
			set {
				// The notification is raised only on a real change, so repeated true or false
				// assignments from the async task do not refire it.
				if (_isRevisionCommandWorking != value) {
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}
	}
}
