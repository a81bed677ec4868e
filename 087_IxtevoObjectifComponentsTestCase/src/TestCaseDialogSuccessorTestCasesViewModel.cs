using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels
{
	/// <summary>
	/// The 'ValidatingViewModel' of a TestCaseDialogSuccessorTestCases.
	/// </summary>
	[ViewModelAttribute(typeof(TestCaseDialogSuccessorTestCasesViewData))]
	public class TestCaseDialogSuccessorTestCasesViewModel : ValidatingViewModel
	{
		#region Type-dependent methods

		/// <summary>
		/// Validates all properties and references.
		/// </summary>
		protected override void Validate()
		{
			// Every validator below clears its own error, so this runs without side effects on
			// other state; any validator that starts setting an error must stay safe to run from
			// every setter below.
			ValidateClientElementName();
			ValidateServerElementName();
			ValidateParentSuccessorTestCaseId();
			ValidateSuccessorTestCaseId();
			ValidateClientElementId();
			ValidateServerElementId();
			ValidateSuccessorTestCaseName();
		}

		/// <summary>
		/// Validates the property 'ClientElementName'.
		/// </summary>
		private void ValidateClientElementName()
		{
			string newValidationError = null ;
			SetValidationError("ClientElementName", newValidationError);
		}

		/// <summary>
		/// Validates the property 'ServerElementName'.
		/// </summary>
		private void ValidateServerElementName()
		{
			string newValidationError = null ;
			SetValidationError("ServerElementName", newValidationError);
		}

		/// <summary>
		/// Validates the property 'ParentSuccessorTestCaseId'.
		/// </summary>
		private void ValidateParentSuccessorTestCaseId()
		{
			string newValidationError = null ;
			SetValidationError("ParentSuccessorTestCaseId", newValidationError);
		}

		/// <summary>
		/// Validates the property 'SuccessorTestCaseId'.
		/// </summary>
		private void ValidateSuccessorTestCaseId()
		{
			string newValidationError = null ;
			SetValidationError("SuccessorTestCaseId", newValidationError);
		}

		/// <summary>
		/// Validates the property 'ClientElementId'.
		/// </summary>
		private void ValidateClientElementId()
		{
			string newValidationError = null ;
			SetValidationError("ClientElementId", newValidationError);
		}

		/// <summary>
		/// Validates the property 'ServerElementId'.
		/// </summary>
		private void ValidateServerElementId()
		{
			string newValidationError = null ;
			SetValidationError("ServerElementId", newValidationError);
		}

		/// <summary>
		/// Validates the property 'SuccessorTestCaseName'.
		/// </summary>
		private void ValidateSuccessorTestCaseName()
		{
			string newValidationError = null ;
			SetValidationError("SuccessorTestCaseName", newValidationError);
		}
		#endregion

		#region Private data members

		/// <summary>
		/// Stores the property 'ClientElementName'.
		/// </summary>
		private string _clientElementName;
		
		/// <summary>
		/// Stores the property 'ServerElementName'.
		/// </summary>
		private string _serverElementName;
		
		/// <summary>
		/// Stores the property 'ParentSuccessorTestCaseId'.
		/// </summary>
		private EntityId _parentSuccessorTestCaseId;
		
		/// <summary>
		/// Stores the property 'SuccessorTestCaseId'.
		/// </summary>
		private EntityId _successorTestCaseId;
		
		/// <summary>
		/// Stores the property 'ClientElementId'.
		/// </summary>
		private EntityId _clientElementId;
		
		/// <summary>
		/// Stores the property 'ServerElementId'.
		/// </summary>
		private EntityId _serverElementId;
		
		/// <summary>
		/// Stores the property 'SuccessorTestCaseName'.
		/// </summary>
		private string _successorTestCaseName;
		#endregion

		#region Public properties

		/// <summary>
		/// Gets or sets the property 'ClientElementName'.
		/// </summary>
		public string ClientElementName
		{
			get
			{
				return _clientElementName;
			}
			internal set
			{
				if (_clientElementName != value)
				{
					_clientElementName = value;
					// Fires only on a real change; names are never validated here and can only be
					// set from inside the assembly.
					FirePropertyChanged("ClientElementName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'ServerElementName'.
		/// </summary>
		public string ServerElementName
		{
			get
			{
				return _serverElementName;
			}
			internal set
			{
				if (_serverElementName != value)
				{
					_serverElementName = value;
					FirePropertyChanged("ServerElementName");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'ParentSuccessorTestCaseId'.
		/// </summary>
		public EntityId ParentSuccessorTestCaseId
		{
			get
			{
				return _parentSuccessorTestCaseId;
			}
			set
			{
				EntityId oldValue = _parentSuccessorTestCaseId;
				_parentSuccessorTestCaseId = value;
				Validate();
				// EntityId setters store and validate before comparing, so Validate always runs
				// even when nothing changed. Version differences alone raise no change event, and
				// a change from a value to null still fires because EqualsIgnoreVersion gets null.
				if ((oldValue == null && _parentSuccessorTestCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_parentSuccessorTestCaseId)))
				{
					FirePropertyChanged("ParentSuccessorTestCaseId");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'SuccessorTestCaseId'.
		/// </summary>
		public EntityId SuccessorTestCaseId
		{
			get
			{
				return _successorTestCaseId;
			}
			set
			{
				EntityId oldValue = _successorTestCaseId;
				_successorTestCaseId = value;
				Validate();
				if ((oldValue == null && _successorTestCaseId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_successorTestCaseId)))
				{
					FirePropertyChanged("SuccessorTestCaseId");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'ClientElementId'.
		/// </summary>
		public EntityId ClientElementId
		{
			get
			{
				return _clientElementId;
			}
			set
			{
				EntityId oldValue = _clientElementId;
				_clientElementId = value;
				Validate();
				if ((oldValue == null && _clientElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_clientElementId)))
				{
					FirePropertyChanged("ClientElementId");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'ServerElementId'.
		/// </summary>
		public EntityId ServerElementId
		{
			get
			{
				return _serverElementId;
			}
			set
			{
				EntityId oldValue = _serverElementId;
				_serverElementId = value;
				Validate();
				if ((oldValue == null && _serverElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_serverElementId)))
				{
					FirePropertyChanged("ServerElementId");
				}
			}
		}

		/// <summary>
		/// Gets or sets the property 'SuccessorTestCaseName'.
		/// </summary>
		public string SuccessorTestCaseName
		{
			get
			{
				return _successorTestCaseName;
			}
			set
			{
				string oldValue = _successorTestCaseName;
				// The name is validated and announced only when the string actually differs.
				if (_successorTestCaseName != value)
				{
					_successorTestCaseName = value;
					Validate();
					FirePropertyChanged("SuccessorTestCaseName");
				}
			}
		}
		#endregion

		#region Construction and Finalization

		/// <summary>
		/// Initializes a new instance of the TestCaseDialogSuccessorTestCasesViewModel class.
		/// </summary>
		public TestCaseDialogSuccessorTestCasesViewModel()
		{
		}
		#endregion

		#region Overridden Methods

		/// <summary>
		/// Copies the properties and references from a ViewData.
		/// </summary>
		/// <param name="viewData">Source view data.</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			TestCaseDialogSuccessorTestCasesViewData data = (TestCaseDialogSuccessorTestCasesViewData) viewData;
			ClientElementName = data.ClientElementName;
			ServerElementName = data.ServerElementName;
			// Each EntityId assignment here runs the whole Validate again, so one copy runs it up
			// to four times plus once for a changed name.
			ParentSuccessorTestCaseId = data.ParentSuccessorTestCaseId;
			SuccessorTestCaseId = data.SuccessorTestCaseId;
			ClientElementId = data.ClientElementId;
			ServerElementId = data.ServerElementId;
			SuccessorTestCaseName = data.SuccessorTestCaseName;
		}

		/// <summary>
		/// Copies the properties and references to a ViewData.
		/// </summary>
		/// <param name="viewData">Destination view data.</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			TestCaseDialogSuccessorTestCasesViewData data = (TestCaseDialogSuccessorTestCasesViewData) viewData;
			// Only the four ids go back; the names are display-only and are never written to the
			// view data.
			data.ParentSuccessorTestCaseId = ParentSuccessorTestCaseId;
			data.SuccessorTestCaseId = SuccessorTestCaseId;
			data.ClientElementId = ClientElementId;
			data.ServerElementId = ServerElementId;
		}

		/// <summary>
		/// Gets an enumeration of IDs of the entities observed by this ViewModel.
		/// </summary>
		/// <returns>Enumeration of observed entity IDs.</returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Yields each non-null id in turn, so the sequence is empty when none is set. Two
			// properties that hold equal ids are both yielded, with no de-duplication.
			if (EntityId != null)
			{
				yield return EntityId;
			}
			if (ParentSuccessorTestCaseId != null)
			{
				yield return ParentSuccessorTestCaseId;
			}
			if (SuccessorTestCaseId != null)
			{
				yield return SuccessorTestCaseId;
			}
			if (ClientElementId != null)
			{
				yield return ClientElementId;
			}
			if (ServerElementId != null)
			{
				yield return ServerElementId;
			}
		}
		#endregion
	}
}
