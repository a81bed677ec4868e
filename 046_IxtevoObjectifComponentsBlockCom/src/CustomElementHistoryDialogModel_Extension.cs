namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels {
	using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaViewModel;

	/// <summary>
	/// ViewModel for <see cref="CustomElementHistoryDialogData"/>
	/// </summary>
	public partial class CustomElementHistoryDialogModel : ViewModel {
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
				// The notification fires on every assignment, even when the value is unchanged.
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
				// Nothing here keeps this flag and OperationSucceeded exclusive.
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
				// Setting the same status again still notifies.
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
				// Only real changes notify, so the view toggles its disabled state only once per
				// transition.
				if (_isRevisionCommandWorking != value) {
					_isRevisionCommandWorking = value;
					FirePropertyChanged("IsRevisionCommandWorking");
				}
			}
		}
	}
}
