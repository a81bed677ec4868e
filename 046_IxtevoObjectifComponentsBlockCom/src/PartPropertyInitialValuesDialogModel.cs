/*
 * Presents the initial-values dialog for a part property as a list of row view models plus an
 * IsReadOnly flag. The rows live in a private ViewModelCollection that outside code sees only
 * through the read-only InitialValueProperties wrapper. Rows are added and removed through
 * CreateItemInInitialValueProperties and RemoveItemFromInitialValueProperties, or through the
 * framework's AddChild and CopyFromViewData paths. GetChildren and ObserveChildren expose the rows
 * to the framework as child view models, and the two copy methods move the whole row collection
 * between this model and its view data.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
	[ViewModel(typeof(PartPropertyInitialValuesDialogData))]
	public class PartPropertyInitialValuesDialogModel : ValidatingViewModel
	{
		public ReadOnlyObservableCollection<InitialValuesDialogInitialValuePropertyViewModel> InitialValueProperties { get; private set; }

		/// <summary>
		/// With localInitialization the row is built here and initialized with this dialog's
		/// EntityId and this model as parent; otherwise ViewModelService.InitViewModel creates it.
		/// Either way it is appended to the backing collection with this model as owner and then
		/// returned.
		/// </summary>
		public InitialValuesDialogInitialValuePropertyViewModel CreateItemInInitialValueProperties (bool localInitialization)
		{
			InitialValuesDialogInitialValuePropertyViewModel newEntity;
			
			if (localInitialization)
			{
				newEntity = new InitialValuesDialogInitialValuePropertyViewModel ();
 				newEntity.InitNew (EntityId, this);
			}
			else
			{
				newEntity = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<InitialValuesDialogInitialValuePropertyViewModel> (this);
			}
			
			this._initialValueProperties.Add (this, newEntity);
			return newEntity;
		}
		
		public void RemoveItemFromInitialValueProperties (InitialValuesDialogInitialValuePropertyViewModel item)
		{
			this._initialValueProperties.Remove (item);
		}

		private readonly ViewModelCollection<InitialValuesDialogInitialValuePropertyViewModel> _initialValueProperties = new ViewModelCollection<InitialValuesDialogInitialValuePropertyViewModel>();
		public PartPropertyInitialValuesDialogModel()
		{
			// The field initializer has already created _initialValueProperties before this body
			// runs, so the read-only wrapper reflects every later Add and Remove on it.
			InitialValueProperties = new ReadOnlyObservableCollection<InitialValuesDialogInitialValuePropertyViewModel>(_initialValueProperties);
			ObserveChildren(_initialValueProperties);
		}

				protected override void Validate ()
		{
			
			ValidateInitialValueProperties ();
ValidateIsReadOnly ();
		}
		private void ValidateInitialValueProperties()
		{
			string validationError = null;
			SetValidationError (nameof(InitialValueProperties), validationError);
		}


		protected override List<ViewModel> GetChildren ()
		{
			var children = base.GetChildren();
			children.AddRange(this._initialValueProperties.Cast<ViewModel>());
			return children;
		}

		protected override void AddChild (ViewModel childViewModel, string propertyName)
		{
			// The literal must equal the InitialValueProperties property name; other names fall
			// through to the base class, and the parent link at the end is set in both branches.
			if (propertyName =="InitialValueProperties")
			{
				this._initialValueProperties.Add ((InitialValuesDialogInitialValuePropertyViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData (ViewData viewData)
		{
			var rviewData = (PartPropertyInitialValuesDialogData)viewData;
			this._initialValueProperties.CopyFromViewDataCollection(this, rviewData.InitialValueProperties);
		}

		protected override void CopyToViewData (ViewData viewData)
		{
			var rviewData = (PartPropertyInitialValuesDialogData)viewData;
			// The view data's InitialValueProperties is reassigned to the collection built from
			// the current rows.
			rviewData.InitialValueProperties = this._initialValueProperties.GetViewDataCollection <InitialValuesDialogInitialValuePropertyViewData>();
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds ()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		
		/// <summary>
		/// IsReadOnly appears in neither copy method, so its value comes only from assignments to
		/// this property; the setter notifies on change without running Validate.
		/// </summary>
		public bool IsReadOnly
		{
			get 
			{
				return this._isReadOnly;
			}
			set
			{
				if (_isReadOnly != value) 
				{
					this._isReadOnly = value;
					FirePropertyChanged(nameof(IsReadOnly));
				}
			}
		}

		private void ValidateIsReadOnly()
		{
			string validationError = null;
			SetValidationError (nameof(IsReadOnly), validationError);		
		}

		private bool _isReadOnly;
	}
}
