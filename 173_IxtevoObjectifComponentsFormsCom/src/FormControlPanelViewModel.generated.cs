#pragma warning disable
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Is Generated")]
	[ViewModelAttribute(typeof(FormControlPanelViewData))]
	public partial class FormControlPanelViewModel : FormControlViewModel, IFormControlPanelView
	{
		#region Properties (Non Bindable, Non Serialized)
		private FormsCommon.Enums.OrientationKind _orientation;
		private ObservableCompositeList _subElements;
		private TreeViewSortCriteria _subElementsSortCriteria;
		#endregion

		#region Properties (Bindable, Serialized)
		
		/// <summary>
		/// Returns the value of property 'Orientation'.
		/// </summary>
		public FormsCommon.Enums.OrientationKind Orientation 
		{
		   	get { return _orientation; }
		   	set 
		   	{
		   		// The equality check keeps assigning the current value from running validation or
		   		// raising a change notification.
		   		if (_orientation != value)
		   		{
					_orientation = value;
					
					// Validate property changes in an overridable method.
					Validate();
					
					FirePropertyChanged("Orientation");
				}
		   	}
		}
		
		private readonly ViewModelCollection<FormControlViewModel> _controls = new ViewModelCollection<FormControlViewModel>();
	
		/// <summary>
		/// Represents a read-only view of property 'Controls'.
		/// </summary>
		public ReadOnlyObservableCollection<FormControlViewModel> Controls { get; private set; }
		
		/// <summary>
		/// Strongly typed collection list of interface items
		/// </summary>
		IEnumerable<IFormControlView> IFormControlPanelView.Controls { get { return Controls; } }

		/// <summary>
		/// Creates new ViewModel item within collection.
		/// </summary>
		/// <param name="localInitialization">Determines whether item should be initialized locally.</param>
		public FormControlViewModel CreateItemInControls(bool localInitialization)
		{
			FormControlViewModel newItem;
			if (localInitialization)
			{
				newItem = new FormControlViewModel();
				newItem.InitNew(EntityId, this);
			}
			else
			{
				newItem = ViewModelService.InitViewModel<FormControlViewModel>(this, 0, null);
			}

			_controls.Add(this, newItem);
			return newItem;
		}

		/// <summary>
		/// Removes item from collection.
		/// </summary>
		/// <param name="item">object to remove</param>
		public void RemoveItemFromControls(FormControlViewModel item)
		{
			_controls.Remove(item);
		}
		#endregion

		#region Methods (Accessors)
		#endregion

		#region Methods (Constructors, Dispose, Change Tracking)
		/// <summary>
		/// Constructs an instance of FormControlPanelViewModel.
		/// </summary>
		public FormControlPanelViewModel()
		{
			Controls = new ReadOnlyObservableCollection<FormControlViewModel>(_controls);
			_orientation = FormsCommon.Enums.OrientationKind.Vertical;
		
			// Unsubscribing first keeps the handler from being attached twice.
			_controls.CollectionChanged -= Controls_CollectionChanged;
			_controls.CollectionChanged += Controls_CollectionChanged;
			// Any child's HorizontalSizing or VerticalSizing change recomputes this panel's
			// sizing, so a growing child makes the panel grow.
			_controls.Observe(this, UpdateSizings, "HorizontalSizing", "VerticalSizing");

			// This runs after Controls is assigned, because GetSubElements returns Controls and a
			// null entry would go into the composite list.
			InitSubElements();
		}

		private void Controls_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Sizing is recomputed before the notifications, so bindings read the updated values.
			UpdateSizings();
			FirePropertyChanged("Controls");
			// Required to update TreeView binding
			FirePropertyChanged("SubElements");

			foreach (var control in _controls)
			{
				// Children added through SetContent, InsertContent or the list itself get their
				// parent set here, and the parent-changed event is raised only when the parent
				// actually changes.
				if (control.ParentViewModel != this)
				{
					control.SetParentViewModel(this);
					control.FireParentControlChanged();
				}

				// Every remaining child is notified, because an insert or remove shifts the
				// indexes of its siblings.
				control.FireIndexPropertyChanged();
			}
		}

		private void UpdateSizings()
		{
			// A group box keeps the sizing it was given and does not take it from its children.
			if (this is FormControlGroupBoxViewModel)
			{
				return;
			}

			// A single growing child is enough to make the panel grow; with no children both
			// directions become Auto.
			var newHorizontal = _controls.Any(control => control.HorizontalSizing == FormsCommon.Enums.CellSizingKind.Star) ? FormsCommon.Enums.CellSizingKind.Star : FormsCommon.Enums.CellSizingKind.Auto;
			var newVertical = _controls.Any(control => control.VerticalSizing == FormsCommon.Enums.CellSizingKind.Star) ? FormsCommon.Enums.CellSizingKind.Star : FormsCommon.Enums.CellSizingKind.Auto;

			if (newHorizontal != HorizontalSizing)
			{
				HorizontalSizing = newHorizontal;
			}
			else
			{
				FirePropertyChanged("HorizontalSizing");
			}

			if (newVertical != VerticalSizing)
			{
				VerticalSizing = newVertical;
			}
			else
			{
				FirePropertyChanged("VerticalSizing");
			}
		}

		#region Validation

		/// <summary>
		/// Validates the properties of current instance.
		/// </summary>
		protected override void Validate()
		{
			// Call the base class Validate() function first.
			base.Validate();
			
			ValidateOrientation();
			ValidateControls();
			ValidateSubElementsSortCriteria();
		}
	
		/// <summary>
		/// Validates the specified property.
		/// </summary>
		private void ValidateOrientation()
		{
			var message = (string) null;
			// [CustomValidatorTag] Insert custom code here (Optionals).
			SetValidationError("Orientation", message);
		}
	
		#endregion // Validation
		
		/// <summary>
		/// Gets all direct viewmodels currently contained as properties in this viewmodel.
		/// </summary>
		protected override List<ViewModel> GetChildren()
		{
		        var result = base.GetChildren();
			result.AddRange(_controls.Cast<ViewModel>());
		
		        return result;
		}

		/// <summary>
		/// Adds directly contained viewmodel under the specified property to this viewmodel.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "Controls")
			{
				// The single-argument Add is used here, while the Create methods call Add(this,
				// item); the parent is set on the line after the branch.
				_controls.Add((FormControlViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel,propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Copies the properties of the ViewData instance to the properties of current ViewModel instance.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			base.CopyFromViewData(viewData);
			
			var typedViewData = (FormControlPanelViewData)viewData;
			Orientation = typedViewData.Orientation;
			// Orientation is set before the controls are copied, and every setter call also runs
			// Validate.
			_controls.CopyFromViewDataCollection(this, typedViewData.Controls);
		}
		
		/// <summary>
		/// Copies the properties values of the current ViewModel instance to the properties of given ViewData instance.
		/// </summary>
		protected override void CopyToViewData(ViewData viewData)
		{
			base.CopyToViewData(viewData);
			
			// Cast viewData to subtype.
			var typedViewData = (FormControlPanelViewData)viewData;
			typedViewData.Orientation = Orientation;
			typedViewData.Controls = _controls.GetViewDataCollection<FormControlViewData>();
		}
		
		#region Repository
		
		/// <summary>
		/// Returns all registered entity ids in this object.
		/// </summary>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// With a null EntityId only the base class ids are returned.
			if (EntityId != null)
			{
				yield return EntityId;
			}
	
			foreach (var id in base.GetObservedEntityIds())
			{
				yield return id;
			}
		}
		#endregion
		#endregion
	}
}
