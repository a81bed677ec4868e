/*
 * Backs the glossary window: the entry list loaded from GlossaryWindowData, the description
 * currently shown, editor and focus flags, and back/forward history kept as two stacks of entity
 * ids. Entries arrive through AddChild under the GlossaryEntries property, are exposed read-only,
 * and are appended to the base children by GetChildren. The create and delete commands read and
 * rewrite the stacks directly. The two helper methods guard their stack edits with a flag that
 * SetGlossaryEntryListBoxSelectedItem lowers during programmatic selection. IsDeleting and
 * NeedToConfirmCancelEditing are checked by handlers before the shown entry changes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.GlossaryComponent.GlossaryViewModels
{
	[ViewModel(typeof(GlossaryWindowData))]
	[ViewModelCommandSettings(SupportedExtendedViewModelCommandKind.Generic)]
	public class GlossaryWindowModel : ViewModel
	{
		/// <summary>
		/// Values are compared by reference, so assigning a freshly queried model for the same
		/// entry still raises PropertyChanged.
		/// </summary>
		public GlossaryEntryDescriptionViewModel SelectedGlossaryEntryDescription
		{
			get => _selectedGlossaryEntryDescription;
			set
			{
				if (value != _selectedGlossaryEntryDescription)
				{
					_selectedGlossaryEntryDescription = value;
					FirePropertyChanged("SelectedGlossaryEntryDescription");
				}
			}
		}

		public bool RichTextEditorIsInEditMode
		{
			get => _richTextEditorIsInEditMode;
			set
			{
				if (value != _richTextEditorIsInEditMode)
				{
					_richTextEditorIsInEditMode = value;
					FirePropertyChanged("RichTextEditorIsInEditMode");
				}
			}
		}

		public GlossaryEntryViewModel GlossaryEntryListBoxSelectedItem
		{
			get => _glossaryEntryListBoxSelectedItem;
			set
			{
				if (_glossaryEntryListBoxSelectedItem != value)
				{
					_glossaryEntryListBoxSelectedItem = value;
					FirePropertyChanged("GlossaryEntryListBoxSelectedItem");
				}
			}
		}

		/// <summary>
		/// Does nothing while _canEditNavigationStacks is false, which happens only inside
		/// SetGlossaryEntryListBoxSelectedItem.
		/// </summary>
		public void ClearGlossaryEntryFollowingStack()
		{
			if (_canEditNavigationStacks)
				FollowingGlossaryEntries.Clear();
		}

		/// <summary>
		/// Pushes the id unless the top already equals it, ignoring version. For example, showing A
		/// and then A again leaves a single A on top.
		/// </summary>
		public void AddGlossaryEntryToPreviousGlossaryEntries(EntityId glossaryEntryEntityId)
		{
			if (_canEditNavigationStacks)
			{
				if (PreviousGlossaryEntries.Count == 0 || !PreviousGlossaryEntries.Peek().EqualsIgnoreVersion(glossaryEntryEntityId))
					PreviousGlossaryEntries.Push(glossaryEntryEntityId);
			}
		}

		/// <summary>
		/// Sets the list selection without touching history. Any call to the two helper methods
		/// above made while the property changes is ignored until the flag is restored.
		/// </summary>
		public void SetGlossaryEntryListBoxSelectedItem(GlossaryEntryViewModel glossaryEntryViewModel)
		{
			_canEditNavigationStacks = false;
			GlossaryEntryListBoxSelectedItem = glossaryEntryViewModel;
			_canEditNavigationStacks = true;
		}

		#region NeedToConfirmCancelEditing-Related Members

		public bool NeedToConfirmCancelEditing
		{
			get => _needToConfirmCancelEditing;
			set
			{
				if (value != _needToConfirmCancelEditing)
				{
					_needToConfirmCancelEditing = value;
					FirePropertyChanged("NeedToConfirmCancelEditing");
				}
			}
		}

		/// <summary>
		/// Callers shown here treat Yes as save and Cancel as abort, and continue without saving on
		/// any other result.
		/// </summary>
		public DialogResult ConfirmCancelEditing()
		{
			return ViewModelService.ViewService.ConfirmOrCancel
			       (
				       question: LocalizationService.Localize("GlossaryWindowModel_MsgBoxQuestion_ConfirmCancelEditing"),
				       caption: LocalizationService.Localize("GlossaryWindowModel_MsgBoxCaption_ConfirmCancelEditing")
			       );
		}

		#endregion

		public bool GlossaryEntryTitleTextBoxIsFocused
		{
			get => _glossaryEntryTitleTextBoxIsFocused;
			set
			{
				if (value != _glossaryEntryTitleTextBoxIsFocused)
				{
					_glossaryEntryTitleTextBoxIsFocused = value;
					FirePropertyChanged("GlossaryEntryTitleTextBoxIsFocused");
				}
			}
		}

		/// <summary>
		/// Back history with the most recently left entry on top. Ids are compared with
		/// EqualsIgnoreVersion when pushing, and the delete command filters out deleted ids.
		/// </summary>
		internal readonly Stack<EntityId> PreviousGlossaryEntries = new Stack<EntityId>();
		/// <summary>
		/// Forward history, cleared when an entry is shown or created and purged of deleted ids.
		/// </summary>
		internal readonly Stack<EntityId> FollowingGlossaryEntries = new Stack<EntityId>();

		private readonly ViewModelCollection<GlossaryEntryViewModel> _glossaryEntries = new ViewModelCollection<GlossaryEntryViewModel>();
		private string _name;
		private GlossaryEntryDescriptionViewModel _selectedGlossaryEntryDescription;
		private bool _richTextEditorIsInEditMode;
		/// <summary>
		/// True by default and false only inside SetGlossaryEntryListBoxSelectedItem.
		/// </summary>
		private bool _canEditNavigationStacks = true;
		private GlossaryEntryViewModel _glossaryEntryListBoxSelectedItem;
		private bool _needToConfirmCancelEditing = false;
		private bool _glossaryEntryTitleTextBoxIsFocused;
		private bool _isDeleting;

		public GlossaryWindowModel()
		{
			// The read-only wrapper exposes the live _glossaryEntries list, so entries added
			// through AddChild appear to bindings.
			GlossaryEntries = new ReadOnlyObservableCollection<GlossaryEntryViewModel>(_glossaryEntries);
		}

		public string Name
		{
			get => _name;
			internal set
			{
				if (_name != value)
				{
					_name = value;
					FirePropertyChanged(nameof(Name));
				}
			}
		}

		public ReadOnlyObservableCollection<GlossaryEntryViewModel> GlossaryEntries { get; private set; }

		protected override List<ViewModel> GetChildren()
		{
			var result = base.GetChildren();
			result.AddRange(_glossaryEntries.Cast<ViewModel>());
			return result;
		}

		/// <summary>
		/// GlossaryEntries children go into the private list and all others go to the base class.
		/// Every child gets this model as its parent, which the delete command relies on when it
		/// casts ParentViewModel.
		/// </summary>
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{
			if (propertyName == nameof(GlossaryEntries))
			{
				_glossaryEntries.Add((GlossaryEntryViewModel)childViewModel);
			}
			else
			{
				base.AddChild(childViewModel, propertyName);
			}
			childViewModel.SetParentViewModel(this);
		}

		protected override void CopyFromViewData(ViewData viewData)
		{
			var castedViewData = (GlossaryWindowData)viewData;
			Name = castedViewData.Name;
			_glossaryEntries.CopyFromViewDataCollection(this, castedViewData.GlossaryEntries);
		}

		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null)
				yield return EntityId;
		}


		/// <summary>
		/// Finds the export command by its full type name among GenericCommands, and yields null if
		/// none is registered.
		/// </summary>
		public IViewModelCommand ExportCommand => GenericCommands.FirstOrDefault(c => c.GetType().FullName == "Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels.Commands.ExportGenericCommandsExportElementCommand");
		
		public bool IsDeleting
		{
			get => _isDeleting;
			set
			{
				if (_isDeleting != value)
				{
					_isDeleting = value;
					FirePropertyChanged("IsDeleting");
				}
			}
		}

		public string SearchText { get; set; }
		/// <summary>
		/// Evaluated on every read, so it follows the current rights.
		/// </summary>
		public bool HasExportImportRights => ExportImportRightsService.HasNecessaryExportImportRights(ExportImportRights.SxmiImport);
	}
}
