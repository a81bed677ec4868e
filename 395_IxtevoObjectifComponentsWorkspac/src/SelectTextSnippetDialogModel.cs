/*
 * Backs a dialog that lists the text snippets available for a context entity and stereotype, and
 * requires the user to pick one. Assigning either context id reloads the list from
 * TextSnippetService using both current ids and then validates. The list lives in a private
 * ViewModelCollection that is exposed read-only as TextSnippets. It is also filled through
 * AddChild, CreateItemInTextSnippets and the internal InitTextSnippets overload. Only
 * SelectedTextSnippet can produce a validation error, and only when nothing is selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>This ViewModel is used to display a list of available text snippets for an entity.
	/// Further the dialog will validate if an valid element has been selected.</summary>
	[ViewModel(typeof(SelectTextSnippetDialogData))]
	public class SelectTextSnippetDialogModel : ValidatingViewModel
	{
		public SelectTextSnippetDialogModel()
		{
			// The read-only wrapper reflects later changes to _textSnippets, so it is created once
			// here and the private setter is not used again.
			TextSnippets = new ReadOnlyObservableCollection<TextSnippetViewModel>(_textSnippets);
		}
		protected override void Validate()
		{
			ValidateContextStereoTypeId();
			ValidateSelectedTextSnippet();
			ValidateTextSnippets();
			ValidateContextEntityId();
		}
		protected override List<ViewModel> GetChildren()
		{
			List<ViewModel> children = base.GetChildren();
		
			// Snippet view models are appended after the base children, so any traversal through
			// GetChildren reaches them too.
			children.AddRange(_textSnippets.Cast<ViewModel>());
		
			return children;
		}
		protected override void AddChild(ViewModel childViewModel, string propertyName)
		{	
		  // Children for TextSnippets go into the private list, where the cast throws if the child
		  // is not a TextSnippetViewModel. Other property names go to the base class, and the
		  // parent is set afterwards in both cases.
		  if (propertyName == nameof(TextSnippets))
		  {
				_textSnippets.Add((TextSnippetViewModel) childViewModel);
		  }
		  else
		  {
				base.AddChild(childViewModel, propertyName);
		  }
			childViewModel.SetParentViewModel(this);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			SelectTextSnippetDialogData selectTextSnippetDialogData = (SelectTextSnippetDialogData)viewData;
			// Order matters: the stereotype id setter reloads snippets while ContextEntityId still
			// holds its previous value, then the entity id setter reloads them again with both new
			// ids.
			ContextStereoTypeId = selectTextSnippetDialogData.ContextStereoTypeId;
			ContextEntityId = selectTextSnippetDialogData.ContextEntityId;
			// The view data's own snippet list is copied last, after both reloads from the
			// service.
			_textSnippets.CopyFromViewDataCollection(this, selectTextSnippetDialogData.TextSnippets);
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			SelectTextSnippetDialogData selectTextSnippetDialogData = (SelectTextSnippetDialogData)viewData;
			selectTextSnippetDialogData.ContextStereoTypeId = ContextStereoTypeId;
			selectTextSnippetDialogData.ContextEntityId = ContextEntityId;
			selectTextSnippetDialogData.TextSnippets = _textSnippets.GetViewDataCollection<TextSnippetViewData>();
		}
		private void ValidateContextStereoTypeId()
		{
			string error = null;
			SetValidationError(nameof(ContextStereoTypeId), error);
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		
			// Both context ids are reported as observed alongside the dialog's own id, each only
			// when it is not null.
			if (ContextStereoTypeId != null)
				yield return ContextStereoTypeId;
		
			if (ContextEntityId != null)
				yield return ContextEntityId;
		}
		/// <summary>Identifies the used StereoTypes IDE</summary>
		public EntityId ContextStereoTypeId
		{
			get { return _contextStereoTypeId; }
			set
			{
				// There is no equality guard here: every assignment, even of the same id, reloads
				// snippets and validates. The notification fires when the id goes from null to a
				// value, or when the old id differs from the new one ignoring version.
				var old = _contextStereoTypeId;
				_contextStereoTypeId = value;
				
				InitTextSnippets();
				
				Validate();
				if (old == null && _contextStereoTypeId != null || old != null && !old.EqualsIgnoreVersion(_contextStereoTypeId))
					FirePropertyChanged(nameof(ContextStereoTypeId));
			}
		}
		private EntityId _contextStereoTypeId;
		/// <summary>The selected Text Snippet</summary>
		public TextSnippetViewModel SelectedTextSnippet
		{
			get { return _selectedTextSnippet; }
			set
			{
				if (_selectedTextSnippet != value)
				{
					var old = _selectedTextSnippet;
					_selectedTextSnippet = value;
					Validate();
					FirePropertyChanged(nameof(SelectedTextSnippet));
				}
			}
		}
		
		private void InitTextSnippets()
		{
			InitTextSnippets(TextSnippetService.GetTextSnippets(ContextEntityId, ContextStereoTypeId));
		}
		
		/// <summary>
		/// Clears the list, then adds the given snippets in enumeration order; an empty sequence
		/// leaves the list empty. The private overload feeds it from TextSnippetService.
		/// </summary>
		internal void InitTextSnippets(IEnumerable<TextSnippetViewModel> availableTextSnippets)
		{
			_textSnippets.Clear();
		
			foreach (var snippet in availableTextSnippets)
			{
				_textSnippets.Add(snippet);
			}
		}
		private TextSnippetViewModel _selectedTextSnippet;
		private void ValidateSelectedTextSnippet()
		{
			string error = null;
			// A null selection yields a localized error, so the dialog stays invalid until a
			// snippet is chosen.
			if (_selectedTextSnippet == null)
				error = LocalizationService.Localize("_MESSAGE_|GenericDialog_Validation_NoSelectedElement");
			SetValidationError(nameof(SelectedTextSnippet), error);
		}
		/// <summary>Collection of TextSnippetViewModel</summary>
		public ReadOnlyObservableCollection<TextSnippetViewModel> TextSnippets { get; private set; }
		/// <summary>Create new <see cref="TextSnippetViewModel"/> to be added to <see cref="TextSnippets"/> using <see cref="RemoveItemFromTextSnippets"/>.</summary>
		public TextSnippetViewModel CreateItemInTextSnippets(bool localInitialization)
		{
			TextSnippetViewModel viewModel;
			// With local initialization the snippet is created here and initialised with this
			// dialog's EntityId and this dialog as parent; otherwise ViewModelService creates it.
			// In both cases it is added to the list and returned.
			if (localInitialization)
			{
				viewModel = new TextSnippetViewModel();
				viewModel.InitNew(EntityId, this);
			}
			else
			{
				viewModel = ViewModelService.InitViewModel<TextSnippetViewModel>(this, 0, null);
			}
			_textSnippets.Add(this, viewModel);
			return viewModel;
		}
		/// <summary>Identifies the element to be referenced inside project.</summary>
		public EntityId ContextEntityId
		{
			get { return _contextEntityId; }
			set
			{
				var old = _contextEntityId;
				_contextEntityId = value;
				
				InitTextSnippets();
				
				Validate();
				if (old == null && _contextEntityId != null || old != null && !old.EqualsIgnoreVersion(_contextEntityId))
					FirePropertyChanged(nameof(ContextEntityId));
			}
		}
		private EntityId _contextEntityId;
		/// <summary>Remove previously in <see cref="TextSnippets"/> created <see cref="TextSnippetViewModel"/> using <see cref="CreateItemInTextSnippets"/>.</summary>
		public void RemoveItemFromTextSnippets(TextSnippetViewModel item)
		{
			_textSnippets.Remove(item);
		}
		private readonly ViewModelCollection<TextSnippetViewModel> _textSnippets = new ViewModelCollection<TextSnippetViewModel>();
		private void ValidateContextEntityId()
		{
			string error = null;
			SetValidationError(nameof(ContextEntityId), error);
		}
		private void ValidateTextSnippets()
		{
			string error = null;
			SetValidationError(nameof(TextSnippets), error);
		}
	}
}
