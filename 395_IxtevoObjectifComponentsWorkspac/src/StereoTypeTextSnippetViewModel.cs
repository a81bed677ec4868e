/*
 * Edits one text snippet of a stereotype and requires a name and non-blank content. Changing Name
 * or Content first asks a StereoTypeDetailViewModel parent to validate its snippets against this
 * one, then validates this model. Content is converted to localized placeholders when loaded from
 * StereoTypeTextSnippetViewData and converted back when written. The conversion uses the parent's
 * BuiltInTextSnippets, or null when the parent is not a StereoTypeDetailViewModel. Reading IsValid
 * runs dialog validation propagation before returning the base result.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>This StereoTypeTextSnippet represents extended properties of some StereoTypes</summary>
	[ViewModel(typeof(StereoTypeTextSnippetViewData))]
	public partial class StereoTypeTextSnippetViewModel : ValidatingViewModel
	{
		private string _name;
		private string _content;
		private long _position;
		/// <summary>Name of the Texts Snippet</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				if (_name != value)
				{
					var old = _name;
					_name = value;
					
					// The parent check runs before this model's own Validate; with no parent, or a
					// parent of another type, it does nothing.
					ValidateParent();
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		/// <summary>Content of the Text Snippet</summary>
		public string Content
		{
			get { return _content; }
			set
			{
				if (_content != value)
				{
					var old = _content;
					_content = value;
					
					ValidateParent();
					Validate();
					FirePropertyChanged(nameof(Content));
				}
			}
		}
		/// <summary>Default constructor for ViewModel Factory</summary>
		public StereoTypeTextSnippetViewModel() { }
		/// <summary>
		/// A name is required.
		/// </summary>
		private void ValidateName()
		{
			string error = null;
			// IsNullOrEmpty lets a whitespace-only name such as two spaces pass, while content is
			// checked with IsNullOrWhiteSpace and would fail on the same text.
			if (string.IsNullOrEmpty(Name))
			{
				error = LocalizationService.Localize("GenericDialog_Validation_NameIsEmpty");
			}
			SetValidationError(nameof(Name), error);
		}

		protected override void Validate()
		{
			ValidateName();
			ValidateContent();
			ValidatePosition();
		}
		private void ValidateContent()
		{
			string error = null;
			if (string.IsNullOrWhiteSpace(_content))
				error = LocalizationService.Localize("StereoTypesViewDialog_TextSnippet_Validation_Content_IsEmpty");
			FirePropertyChanged(nameof(ValidationError));
			SetValidationError(nameof(Content), error);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			StereoTypeTextSnippetViewData stereoTypeTextSnippetViewData = (StereoTypeTextSnippetViewData)viewData;
			// Content is first set raw and then replaced by its localized form, so its setter and
			// the parent check run twice.
			Name = stereoTypeTextSnippetViewData.Name;
			Content = stereoTypeTextSnippetViewData.Content;
			Position = stereoTypeTextSnippetViewData.Position;
			var parent = ParentViewModel as StereoTypeDetailViewModel;
			
			if (parent != null)
			{
				Content = TextSnippetService.ConvertPlaceholdersToLocalizedPlaceholders(Content, parent.BuiltInTextSnippets);
			}
			else
			{
				Content = TextSnippetService.ConvertPlaceholdersToLocalizedPlaceholders(Content, null);
			}
			// Reset after the conversions, so loading alone leaves the model not dirty.
			IsDirty = false;
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			StereoTypeTextSnippetViewData stereoTypeTextSnippetViewData = (StereoTypeTextSnippetViewData)viewData;
			stereoTypeTextSnippetViewData.Name = Name;
			stereoTypeTextSnippetViewData.Content = Content;
			stereoTypeTextSnippetViewData.Position = Position;
			var parent = ParentViewModel as StereoTypeDetailViewModel;
			
			if (parent != null)
			{
				// The view data receives the converted content, replacing the localized text
				// assigned just before.
				stereoTypeTextSnippetViewData.Content = TextSnippetService.ConvertPlaceholdersFromLocalizedPlaceholders(Content, parent.BuiltInTextSnippets);
			}
			else
			{
				stereoTypeTextSnippetViewData.Content = TextSnippetService.ConvertPlaceholdersFromLocalizedPlaceholders(Content, null);
			}
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
		}
		public override bool IsValid
		{
			get
			{
				// Reading IsValid has a side effect, because PropagateDialogValidation runs first;
				// BaseIsValid reads the base result without it.
				PropagateDialogValidation();
				return base.IsValid;
			}
		}
		public bool BaseIsValid
		{
			get { return base.IsValid; }
		}
		public string ValidationError
		{
			get 
			{
				var validationErrors = GetValidationErrors();
				if (validationErrors.Any())
				{
					// Errors are joined with a comma and a line break, so errors A and B give A,
					// then B on the next line; with no errors the result is null.
					return string.Join(",\n", validationErrors);
				}
				return null;
			}
		}
		
		/// <summary>
		/// Public entry point for running the protected Validate from outside.
		/// </summary>
		public void ValidateValues()
		{
			Validate();
		}
		private void ValidateParent()
		{
			if (ParentViewModel is StereoTypeDetailViewModel)
			{
				var stereoTypeDetailViewModel = (StereoTypeDetailViewModel)ParentViewModel;
				stereoTypeDetailViewModel.ValidateTextSnippets(this);
			}
		}
		/// <summary>Position in the TS-List</summary>
		public long Position
		{
			get { return _position; }
			set
			{
				if (_position != value)
				{
					var old = _position;
					_position = value;
					Validate();
					FirePropertyChanged(nameof(Position));
				}
			}
		}
		private void ValidatePosition()
		{
			string error = null;
			
			SetValidationError(nameof(Position), error);
		}
		private bool IsOtherWithSameName(StereoTypeTextSnippetViewModel ts)
		{
			// True for a different instance whose name matches ignoring case, such as Intro and
			// INTRO; two null names also compare equal.
			return ts != this && string.Equals(ts.Name, this.Name, StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
