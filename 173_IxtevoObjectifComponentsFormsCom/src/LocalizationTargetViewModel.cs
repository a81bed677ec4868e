#region Header
//-------------------------------------------------------------------------------------------
//
// LocalizationTargetViewModel.cs
//
//-------------------------------------------------------------------------------------------
#endregion

using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	// Begin of generated code section
	// Name: LocalizationTargetViewModel.cs
	/// <summary>
	/// Code behind for the LocalizationTargetViewModel view model.</summary>
	[ViewModel(typeof(LocalizationTargetViewData))]
	public partial class LocalizationTargetViewModel : ValidatingViewModel
	{
		/// <summary>Names of the properties this view model raises changes for.</summary>
		public static class PropNames
		{
			public const string Values = "Values";
			public const string Name = "Name";
		}

		#region Constructor
		/// <summary>
		/// Constructor of view model LocalizationTargetViewModel.</summary>
		public LocalizationTargetViewModel()
		{
			// Values is a read-only wrapper over _values. The field initializer at its declaration
			// runs before this constructor body, so _values is never null here.
			Values = new ReadOnlyObservableCollection<LocalizationViewModel>(_values);
			// Adding, removing or clearing items raises a change on Values, so bindings to the
			// collection refresh.
			_values.CollectionChanged += (sender, e) =>
			{
				FirePropertyChanged(PropNames.Values);
			};
			// Editing the Value property of any contained item also raises a change on Values.
			// Without this, in-place edits would not reach listeners bound to Values.
			_values.Observe(this, (s, e) =>
			{
				FirePropertyChanged(PropNames.Values);
			}, LocalizationViewModel.PropNames.Value);
		}
		#endregion

		#region Properties
		private string _name;
		/// <summary>
		/// Name of the property corresponding to the property Name.</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					_name = value;
					// Validate runs before the change notification, so listeners see validation
					// state that already matches the new name.
					Validate();
					FirePropertyChanged(PropNames.Name);
				}
			}
		}
		#region Value factories
			/// <summary>
			/// Clearing empties the collection, which fires CollectionChanged and therefore a
			/// Values notification.
			/// </summary>
			public void ClearValues()
			{
				_values.Clear();
			}

			/// <summary>
			/// This uses the one-argument Add, unlike CreateItemInValues, which also passes this
			/// view model.
			/// </summary>
			public void AddLocalization(LocalizationViewModel localization)
			{
				_values.Add(localization);
			}
		#endregion
		
		private readonly ViewModelCollection<LocalizationViewModel> _values = new ViewModelCollection<LocalizationViewModel>();
		/// <summary>
		/// Collection of values.</summary>
		public ReadOnlyObservableCollection<LocalizationViewModel> Values { get; private set; }
		#region Item factories
			/// <summary>
			/// When localInitialization is true, the item is built here and initialized with this
			/// model's EntityId and this model as parent. When it is false, ViewModelService
			/// initializes it. In both cases the item is appended to _values and returned.
			/// </summary>
			public LocalizationViewModel CreateItemInValues(bool localInitialization)
			{
				LocalizationViewModel res;
				if (localInitialization)
				{
					res = new LocalizationViewModel();
					res.InitNew(EntityId, this);
				}
				else
				{
					res = ViewModelService.InitViewModel<LocalizationViewModel>(this);
				}
				
				
				_values.Add(this, res);
				return res;
			}

			public void RemoveItemFromValues(LocalizationViewModel item)
			{
				_values.Remove(item);
			}

		#endregion
		
		#endregion

		#region General method(s)
		/// <summary>
		/// Validates the properties of this view model.</summary>
		protected override void Validate()
		{
			ValidateName();
			ValidateValues();
		}
		
		/// <summary>
		/// Validates the property Name.</summary>
		private void ValidateName()
		{
			string error = null;
			SetValidationError("Name", error);
		}

		/// <summary>
		/// Validates the property Values.</summary>
		private void ValidateValues()
		{
			string error = null;
			SetValidationError("Values", error);
		}

		
		/// <summary>
		/// The base children come first, followed by every item in _values.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			
			children.AddRange(_values.Cast<ViewModel>());

			return children;
		}
		
		/// <summary>
		/// Children for "Values" go into _values and all other children go to the base class. The
		/// parent is set after the switch, so it is assigned in both cases.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
			case "Values":
				_values.Add((LocalizationViewModel) childViewModel);
				break;
			default:
				base.AddChild(childViewModel, propertyName);
				break;
			}

			childViewModel.SetParentViewModel(this);
		}
		
		/// <summary>
		/// The cast throws if viewData is not a LocalizationTargetViewData. Name only validates and
		/// notifies when the value actually differs.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			LocalizationTargetViewData localViewData = 
				(LocalizationTargetViewData) viewData;
				
			Name = localViewData.Name;
			_values.CopyFromViewDataCollection(
					this, 
					localViewData.Values);
		}
		
		protected override void CopyToViewData(ViewData viewData)
		{
			LocalizationTargetViewData localViewData = 
				(LocalizationTargetViewData) viewData;
				
			localViewData.Name = Name;
			localViewData.Values = _values.GetViewDataCollection<LocalizationViewData>();
		}
		
		/// <summary>
		/// Yields EntityId when it is set; otherwise the sequence is empty and nothing is observed.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}
		#endregion
	}
	// End of generated code section
}
