using System.Linq;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
	/// <summary>
	/// Selektionsdialog für Aktivitäten
	/// </summary>
	[ViewModel(typeof(SelectActivityDialogData))]
	public class SelectActivityDialogModel : ValidatingViewModel
	{
		#region private Felder

		private ObservableCompositeList _subElements;

		private readonly ViewModelCollection<PatternActivityViewModel> _activities = new ViewModelCollection<PatternActivityViewModel>();

		/// <summary>Sortierkriterium der untergeordneten Elemente</summary>
		private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SelectActivityDialogModel"/> class.
		/// </summary>
		public SelectActivityDialogModel()
		{
			// collections definition
			Activities = new System.Collections.ObjectModel.ReadOnlyObservableCollection<PatternActivityViewModel>(_activities);

			// Activities must already wrap _activities before this runs, because the composite
			// list takes the read-only wrapper and therefore sees every later change to
			// _activities.
			InitSubElements();

		}
		#endregion

		/// <summary>
		/// Fasst die Aktivitäten zur Liste der untergeordneten Elemente zusammen.
		/// </summary>
		private void InitSubElements()
		{
			ObservableCompositeList subElements = new ObservableCompositeList();
			subElements.AddList(Activities);
			_subElements = subElements;
		}

		#region Feld- und Eigenschaftenzugriff

		#region Felder
		/// <summary>
		/// Untergeordnete Elemente des Dialogs
		/// </summary>
		public ObservableCompositeList SubElements
		{
			get
			{
				return _subElements;
			}
		}

		#region Sortierung

		/// <summary>
		/// Sortierkriterium der untergeordneten Elemente in der Oberfläche
		/// </summary>
		public TreeViewSortCriteria SubElementsSortCriteria
		{
			get
			{
				return _subElementsSortCriteria;
			}
			set
			{
				// Assigning the current value again raises no PropertyChanged.
				if (_subElementsSortCriteria != value)
				{
					_subElementsSortCriteria = value;
					FirePropertyChanged(nameof(SubElementsSortCriteria));
				}
			}
		}

		#endregion
		#endregion


		/// <summary>
		/// Aktivitäten zum Objekt, welche durch den Benutzer ausgewählt wurden
		/// </summary>
		public ReadOnlyObservableCollection<PatternActivityViewModel> Activities { get; }


		/// <summary>Legt ein neues, untergeordnetes Viewmodel des Typs "PatternActivity" an
		/// und fügt es der Liste der Aktivitäten hinzu.
		/// </summary>
		/// <param name="localInitialization">true: lokal initialisieren, false: mit Daten vom Server initialisieren</param>
		public PatternActivityViewModel CreateItemInActivities(bool localInitialization)
		{
			PatternActivityViewModel item;

			if (localInitialization)
			{
				// local initialization
				item = new PatternActivityViewModel();
				item.InitNew(EntityId, this);

			}
			else
			{
				// init view model with data from server
				item = ViewModelService.InitViewModel<PatternActivityViewModel>(this, 0, null);
			}

			// The two-argument Add is used here and the one-argument Add in AddChild; this path
			// also passes this model as the owner of the new item.
			_activities.Add(this, item);
			return item;
		}

		/// <summary>
		/// Entfernt eine Aktivität aus der Liste der Aktivitäten.
		/// </summary>
		public void RemoveItemFromActivities(PatternActivityViewModel item)
		{
			_activities.Remove(item);
		}


		#endregion

		#region Validierung, Kern-Methoden
		/// <summary>
		/// Diese validiert eine SelectActivityDialogModel-Instanz.
		/// </summary>
		protected override void Validate()
		{
			// Each call resets one property's error to null, so after validation none of these
			// four properties carries an error.
			ValidateActivities();
			ValidateSubElementsSortCriteria();
			ValidateSelectedElements();
			ValidateDisplayedChildViewModel();
		}

		/// <summary>
		/// Erstellt die Liste der untergeordnete View Models, die dieses View Model "enthaelt".
		/// </summary>
		/// <returns>
		/// Liste der untergeordneten View Models
		/// </returns>
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
			// Activities are appended after the base children, so every activity is reached
			// wherever the base class walks its children.
			children.AddRange(_activities.Cast<ViewModel>());
			return children;
		}

		/// <summary>
		/// Fügt eine Kind View Model hinzu
		/// </summary>
		/// <param name="childViewModel">Kind View Model</param>
		/// <param name="propertyName">Der Name der Eigenschaft, an die das Kind View Model gebunden wird.</param>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			switch (propertyName)
			{
				case "Activities":
					// The cast throws if an Activities child is not a PatternActivityViewModel.
					_activities.Add((PatternActivityViewModel)childViewModel);
					break;
				default:
					base.AddChild(childViewModel, propertyName);
					break;
			}

			// Runs for both branches, so every added child gets this model as parent, including
			// those passed on to the base class.
			childViewModel.SetParentViewModel(this);
		}

		/// <summary>
		/// Kopiert die Daten eines View Datas in dieses View Model
		/// </summary>
		/// <param name="viewData">Quelle</param>
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectActivityDialogData data = (SelectActivityDialogData)viewData;

			// The activity list is filled only from server data; CopyToViewData writes nothing
			// back, so the activity list flows only from server to view.
			_activities.CopyFromViewDataCollection<PatternActivityViewData>(this, data.Activities);
		}


		/// <summary>
		/// Kopiert die Daten dieses View Datas in ein View Data
		/// </summary>
		/// <param name="viewData">Ziel</param>
		protected override void CopyToViewData(ViewData viewData)
		{
			SelectActivityDialogData data = (SelectActivityDialogData)viewData;

		}

		/// <summary>
		/// liefert die Id's zurück die vom aktuellen SelectActivityDialog beobachtet werden müssen.
		/// </summary>
		/// <returns></returns>
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Das aktuelle Objekt selbst beobachten
			if (EntityId != null)
				yield return EntityId;
		}

		#endregion


		/// <summary>Liefert/Setzt die aktuell selektierten PatternActivity-Elemente im Baum </summary>
		public IEnumerable<ViewModel> SelectedElements
		{
			get
			{
				// Computed on every read rather than stored, so it reflects the IsSelected flags
				// of the children as they are at that moment.
				return GetSelectedChildren(true);
			}
			set
			{
				// Clearing runs before marking the new set, so an element in both sets ends up
				// selected; reversing the two loops would deselect it again.
				foreach (ViewModel selectedElement in GetSelectedChildren(true))
				{
					selectedElement.IsSelected = false;
				}

				// A null value throws here after the old selection is already cleared, leaving
				// nothing selected and no change notification raised.
				foreach (ViewModel newSelectedElement in value)
				{
					newSelectedElement.IsSelected = true;
				}

				// Raised after both loops, even when the selection ends up unchanged.
				FirePropertyChanged("SelectedElements");
			}
		}

		#region Validierung Eigenschaften

		private void ValidateSubElementsSortCriteria()
		{
			string errorMsg = null;
			SetValidationError(nameof(SubElementsSortCriteria), errorMsg);
		}

		private void ValidateSelectedElements()
		{
			string errorMsg = null;

			SetValidationError("SelectedElements", errorMsg);
		}

		private void ValidateActivities()
		{
			string errorMsg = null;

			SetValidationError(nameof(Activities), errorMsg);
		}
		/// <summary>
		/// Das aktuell angezeigte untergeordnete View Model.
		/// </summary>
		public ViewModel DisplayedChildViewModel
		{
			get;
			set;
		}

		/// <summary>
		/// Validierung für die DisplayedChildViewModel View Model Eigenschaft.
		/// </summary>
		private void ValidateDisplayedChildViewModel()
		{
			string errorMsg = null;

			SetValidationError(nameof(DisplayedChildViewModel), errorMsg);
		}
		#endregion
	}
}
