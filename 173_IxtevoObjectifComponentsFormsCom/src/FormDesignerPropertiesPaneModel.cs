/*
 * Backs the form designer's properties pane with two presenter view models, primary and secondary,
 * plus an observable list of available properties. The presenters are either built locally by
 * InitPresenters or restored from FormDesignerPropertiesPaneData in CopyFromViewData. In both
 * cases they are stored through setters or AddChild, which attach this pane as their parent. The
 * remaining methods fan a request out to both presenters: pushing a changed property item,
 * clearing selections or relabelling after a culture change. Others gather matching property items
 * or selected controls from both presenters into one deduplicated sequence.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels
{
	[ViewModel(typeof(FormDesignerPropertiesPaneData))]
	public class FormDesignerPropertiesPaneModel : ViewModel
	{
		public FormDesignerPropertiesPaneModel()
		{
			// The field is readonly, so AvailableProperties never returns a new instance.
			// Forwarding each add or remove as a change of that property lets bindings on it
			// refresh.
			_availableProperties.CollectionChanged += AvailablePropertiesCollectionChanged;
		}

		/// <summary>
		/// Both presenters start with no entity id and this pane as owner. Assigning them through
		/// the setters sets their parent and raises change notifications.
		/// UpdateSelectedElementsProperties and ClearSelections dereference both presenters, so one
		/// of these paths must run before either is called.
		/// </summary>
		public void InitPresenters()
		{
			PrimaryPresenter = new FormDesignerPropertiesPresenterViewModel();
			PrimaryPresenter.InitNew(null, this);

			SecondaryPresenter = new FormDesignerPropertiesPresenterViewModel();
			SecondaryPresenter.InitNew(null, this);
		}

		private void AvailablePropertiesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			FirePropertyChanged("AvailableProperties");
		}

		/// <summary>
		/// A null presenter in the data yields a null presenter here; otherwise the factory reuses
		/// or creates one. Going through the setters means a parent is set and a notification is
		/// raised only when the instance actually differs.
		/// </summary>
		protected override void CopyFromViewData(ViewData viewData)
		{
			var data = (FormDesignerPropertiesPaneData)viewData;

			PrimaryPresenter = (data.PrimaryPresenter == null) ? null : ViewModelFactory.GetOrCreate<FormDesignerPropertiesPresenterViewModel>(this, data.PrimaryPresenter);
			SecondaryPresenter = (data.SecondaryPresenter == null) ? null : ViewModelFactory.GetOrCreate<FormDesignerPropertiesPresenterViewModel>(this, data.SecondaryPresenter);
		}

		/// <summary>
		/// The pane observes only its own entity; when EntityId is null the sequence is empty.
		/// </summary>
		protected override IEnumerable<RiaViewData.EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
			{
				yield return EntityId;
			}
		}

		protected override List<ViewModel> GetChildren()
		{
			var children = base.GetChildren();

			children.Add(_primaryPresenter);
			children.Add(_secondaryPresenter);

			return children;
		}

		/// <summary>
		/// Known property names write the backing fields directly, bypassing the setters, so no
		/// change notification is raised here. Any other name goes to the base class. The parent is
		/// set in every case.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == "PrimaryPresenter")
			{
				_primaryPresenter = (FormDesignerPropertiesPresenterViewModel)childViewModel;
			}
			else if (propertyName == "SecondaryPresenter")
			{
				_secondaryPresenter = (FormDesignerPropertiesPresenterViewModel)childViewModel;
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}

			childViewModel.SetParentViewModel(this);
		}

		public ObservableCollection<FormDesignerAvailableProperty> AvailableProperties
		{
			get
			{
				return _availableProperties;
			}
		}

		public FormDesignerPropertiesPresenterViewModel SecondaryPresenter
		{
			get
			{
				return _secondaryPresenter;
			}

			set
			{
				// Reference comparison: assigning the same instance does nothing. Assigning null
				// still raises the notification but sets no parent.
				if (_secondaryPresenter != value)
				{
					_secondaryPresenter = value;

					if (_secondaryPresenter != null)
					{
						_secondaryPresenter.SetParentViewModel(this);
					}

					FirePropertyChanged("SecondaryPresenter");
				}
			}
		}

		public FormDesignerPropertiesPresenterViewModel PrimaryPresenter
		{
			get
			{
				return _primaryPresenter;
			}

			set
			{
				if (_primaryPresenter != value)
				{
					_primaryPresenter = value;

					if (_primaryPresenter != null)
					{
						_primaryPresenter.SetParentViewModel(this);
					}

					FirePropertyChanged("PrimaryPresenter");
				}
			}
		}

		/// <summary>
		/// Both presenters must be non-null here; the same item is applied to each in turn.
		/// </summary>
		public void UpdateSelectedElementsProperties(FormDesignerPropertiesItemViewModel propertyItem)
		{
			PrimaryPresenter.ChangeSelectedControlProperties(propertyItem, false);
			SecondaryPresenter.ChangeSelectedControlProperties(propertyItem, false);
		}

		/// <summary>
		/// Each presenter loses its selected layout and all selected form controls, so
		/// GetSelecetedControls returns an empty sequence afterwards.
		/// </summary>
		public void ClearSelections()
		{
			PrimaryPresenter.SelectedLayout = null;
			PrimaryPresenter.SelectedFormControls.Clear();

			SecondaryPresenter.SelectedLayout = null;
			SecondaryPresenter.SelectedFormControls.Clear();
		}

		/// <summary>
		/// Unlike the two methods above, this tolerates either presenter being null.
		/// </summary>
		public void UpdateNamesForCultureChange()
		{
			if (PrimaryPresenter != null)
			{
				PrimaryPresenter.UpdateNamesForCultureChange();
			}
			
			if (SecondaryPresenter != null)
			{
				SecondaryPresenter.UpdateNamesForCultureChange();
			}
		}

		// Trouver la propriété spécifiée par TryFindPropertyItem et renvoyer la première occurrence
		internal FormDesignerPropertiesItemViewModel TryFindPropertyItem(Predicate<FormDesignerPropertiesItemViewModel> predicate)
		{
			// Returns null when nothing matches. Otherwise it returns the first match in
			// primary-then-secondary order.
			return TryFindPropertyItems(predicate).FirstOrDefault();
		}

		internal IEnumerable<FormDesignerPropertiesItemViewModel> TryFindPropertyItems(Predicate<FormDesignerPropertiesItemViewModel> predicate)
		{
			// Distinct uses default equality to drop an item that is reached more than once, for
			// example the same item object listed by both presenters.
			return TryFindPropertyItemsNotDistinct(predicate).Distinct();
		}

		/// <summary>
		/// This is a lazy iterator: the predicate runs only as the caller enumerates. The order is
		/// each primary group's own items, then the items of its direct subgroups, then the same
		/// for the secondary presenter. Only one level of subgroups is searched. A matching item
		/// present in both presenters is yielded twice here.
		/// </summary>
		internal IEnumerable<FormDesignerPropertiesItemViewModel> TryFindPropertyItemsNotDistinct(
			Predicate<FormDesignerPropertiesItemViewModel> predicate)
		{
			// Chercher les sous-propriétés qui satisfont les conditions établies dans TryFindPropertyItem
			if (PrimaryPresenter != null)
			{
				foreach (var groupViewModel in PrimaryPresenter.Groups)
				{
					foreach (var itemViewModel in groupViewModel.Items.Where(itemViewModel => predicate(itemViewModel)))
					{
						yield return itemViewModel;
					}

					foreach (var subGroupViewModel in groupViewModel.SubGroups)
					{
						foreach (var itemViewModel in subGroupViewModel.Items.Where(itemViewModel => predicate(itemViewModel)))
						{
							yield return itemViewModel;
						}
					}
				}
			}
			if (SecondaryPresenter != null)
			{
				foreach (var groupViewModel in SecondaryPresenter.Groups)
				{
					foreach (var itemViewModel in groupViewModel.Items.Where(itemViewModel => predicate(itemViewModel)))
					{
						yield return itemViewModel;
					}

					foreach (var subGroupViewModel in groupViewModel.SubGroups)
					{
						foreach (var itemViewModel in subGroupViewModel.Items.Where(itemViewModel => predicate(itemViewModel)))
						{
							yield return itemViewModel;
						}
					}
				}
			}
		}

		/// <summary>
		/// The list fills eagerly, putting each presenter's selected layout first when set and then
		/// its selected controls. Distinct then collapses repeats, so a control selected in both
		/// presenters appears once.
		/// </summary>
		internal IEnumerable<FormControlViewModel> GetSelecetedControls()
		{
			var formControls = new List<FormControlViewModel>();

			if (PrimaryPresenter != null)
			{
				if (PrimaryPresenter.SelectedLayout != null)
				{
					formControls.Add(PrimaryPresenter.SelectedLayout);
				}

				formControls.AddRange(PrimaryPresenter.SelectedFormControls);
			}

			if (SecondaryPresenter != null)
			{
				if (SecondaryPresenter.SelectedLayout != null)
				{
					formControls.Add(SecondaryPresenter.SelectedLayout);
				}

				formControls.AddRange(SecondaryPresenter.SelectedFormControls);
			}

			return formControls.Distinct();
		}

		private FormDesignerPropertiesPresenterViewModel _secondaryPresenter;

		private FormDesignerPropertiesPresenterViewModel _primaryPresenter;

		private readonly ObservableCollection<FormDesignerAvailableProperty> _availableProperties = new ObservableCollection<FormDesignerAvailableProperty>();
	}
}
