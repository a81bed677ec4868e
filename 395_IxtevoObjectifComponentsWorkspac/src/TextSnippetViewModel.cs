/*
 * Carries one text snippet offered for an element: its name, content, position, a built-in flag, a
 * key and built-in content. CopyFromViewData and CopyToViewData map all six values one-to-one with
 * TextSnippetViewData. Every setter stores only a changed value, runs the full Validate and then
 * notifies. None of the six validators records an error. SelectTextSnippetDialogModel holds these
 * models as its selectable list items.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>This TextSnippetViewModel represents characteristics of a Text Snippet calculated for (an) Element(s)</summary>
	[ViewModel(typeof(TextSnippetViewData))]
	public class TextSnippetViewModel : ValidatingViewModel
	{
		private string _name;
		private string _content;
		private long _position;
		private bool _isBuiltIn;
		private string _key;
		private string _builtInContent;
		/// <summary>Name of the snippet</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// String inequality compares text, so reassigning the same name changes nothing.
				if (_name != value)
				{
					var old = _name;
					_name = value;
					Validate();
					FirePropertyChanged(nameof(Name));
				}
			}
		}
		/// <summary>Content of the Snippet</summary>
		public string Content
		{
			get { return _content; }
			set
			{
				if (_content != value)
				{
					var old = _content;
					_content = value;
					Validate();
					FirePropertyChanged(nameof(Content));
				}
			}
		}
		/// <summary>Position to identify order of Snippets</summary>
		public long Position
		{
			get { return _position; }
			set
			{
				// Position is compared by value, so only a different number re-validates and
				// notifies.
				if (_position != value)
				{
					var old = _position;
					_position = value;
					Validate();
					FirePropertyChanged(nameof(Position));
				}
			}
		}
		/// <summary>Snippets which are configured on StereoTypes are "IsBuiltIn = false".
		/// In addition there are some Snippets which are based on specialized builtin definitions.
		/// These snippets have "IsBuiltIn = true".
		/// These builtin TextSnippets are not editable by user.
		/// </summary>
		public bool IsBuiltIn
		{
			get { return _isBuiltIn; }
			set
			{
				// Setting the flag to its current value does nothing; toggling it re-runs every
				// validator.
				if (_isBuiltIn != value)
				{
					var old = _isBuiltIn;
					_isBuiltIn = value;
					Validate();
					FirePropertyChanged(nameof(IsBuiltIn));
				}
			}
		}
		/// <summary>Default constructor for ViewModel Factory</summary>
		public TextSnippetViewModel() { }
		protected override void Validate()
		{
			// All six validators run on any single property change, and each passes a null error
			// for its own property.
			ValidateName();
			ValidateContent();
			ValidatePosition();
			ValidateIsBuiltIn();
			ValidateKey();
			ValidateBuiltInContent();
		}
		private void ValidateName()
		{
			string error = null;
			SetValidationError(nameof(Name), error);
		}
		private void ValidateContent()
		{
			string error = null;
			SetValidationError(nameof(Content), error);
		}
		private void ValidatePosition()
		{
			string error = null;
			SetValidationError(nameof(Position), error);
		}
		private void ValidateIsBuiltIn()
		{
			string error = null;
			SetValidationError(nameof(IsBuiltIn), error);
		}
		protected override void CopyFromViewData(ViewData viewData)
		{
			TextSnippetViewData textSnippetViewData = (TextSnippetViewData)viewData;
			// Each assignment goes through a setter, so loading can run Validate up to six times,
			// once for each field that differs.
			Name = textSnippetViewData.Name;
			Content = textSnippetViewData.Content;
			Position = textSnippetViewData.Position;
			IsBuiltIn = textSnippetViewData.IsBuiltIn;
			Key = textSnippetViewData.Key;
			BuiltInContent = textSnippetViewData.BuiltInContent;
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			TextSnippetViewData textSnippetViewData = (TextSnippetViewData)viewData;
			// All six values are written back, including the built-in flag, key and built-in
			// content, so a round trip keeps them.
			textSnippetViewData.Name = Name;
			textSnippetViewData.Content = Content;
			textSnippetViewData.Position = Position;
			textSnippetViewData.IsBuiltIn = IsBuiltIn;
			textSnippetViewData.Key = Key;
			textSnippetViewData.BuiltInContent = BuiltInContent;
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			// Only this model's own id is observed, and nothing is yielded when it is null.
			if (EntityId != null) yield return EntityId;
		}
		/// <summary>Key for builtin text snippets</summary>
		public string Key
		{
			get { return _key; }
			set
			{
				if (_key != value)
				{
					var old = _key;
					_key = value;
					Validate();
					FirePropertyChanged(nameof(Key));
				}
			}
		}
		private void ValidateKey()
		{
			string error = null;
			SetValidationError(nameof(Key), error);
		}
		/// <summary>Content for builtin text snippets</summary>
		public string BuiltInContent
		{
			get { return _builtInContent; }
			set
			{
				// BuiltInContent is held separately from Content, and none of the shown code
				// copies one into the other.
				if (_builtInContent != value)
				{
					var old = _builtInContent;
					_builtInContent = value;
					Validate();
					FirePropertyChanged(nameof(BuiltInContent));
				}
			}
		}
		private void ValidateBuiltInContent()
		{
			string error = null;
			SetValidationError(nameof(BuiltInContent), error);
		}
	}
}
