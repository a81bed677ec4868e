/*
 * Mirrors a stereotype text snippet's name, content and position from
 * CachedStereoTypeTextSnippetViewData, and writes them back to the same view data type. Each
 * property setter stores only a changed value, re-runs Validate and then raises a change
 * notification, so loading from view data validates once per field that differs. None of the three
 * validators records an error. Auto refresh follows the parent view model when there is one.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels
{
	/// <summary>This ViewModel represents a text snippet of a StereoType.
	/// It has been taken from the StereoType's transitive-closure or the individual
	/// StereoType. This CachedStereoTypeInfoViewModel is automatically updated and doesn't
	/// have to be committed.</summary>
	[ViewModel(typeof(CachedStereoTypeTextSnippetViewData))]
	public class CachedStereoTypeTextSnippetViewModel : ValidatingViewModel
	{
		private string _name;
		private string _content;
		private long _position;
		protected override bool DisableFirePropertyChanged
		{
			get { return true; }
		}
		public override bool IsAutoRefreshDisabled
		{
			// Returns false when there is no parent; otherwise it returns the parent's value, so
			// this child follows the parent's auto refresh setting.
			get { return ParentViewModel != null && ParentViewModel.IsAutoRefreshDisabled; }
		}
		/// <summary>Name of the Text Snippet</summary>
		public string Name
		{
			get { return _name; }
			set
			{
				// String inequality compares text, so assigning equal text does not re-validate or
				// notify.
				if (_name != value)
				{
					var old = _name;
					_name = value;
					// Validation runs before the notification, so handlers reacting to the change
					// already see the updated errors.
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
					Validate();
					FirePropertyChanged(nameof(Content));
				}
			}
		}
		/// <summary>Default constructor for ViewModel Factory</summary>
		public CachedStereoTypeTextSnippetViewModel() { }
		protected override void Validate()
		{
			ValidateName();
			ValidateContent();
			ValidatePosition();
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
		protected override void CopyFromViewData(ViewData viewData)
		{
			// The cast throws InvalidCastException for any other ViewData type.
			CachedStereoTypeTextSnippetViewData cachedStereoTypeInfoViewData = (CachedStereoTypeTextSnippetViewData)viewData;
			// Assigning through the properties rather than the fields means each value that
			// differs triggers Validate and a notification.
			Name = cachedStereoTypeInfoViewData.Name;
			Content = cachedStereoTypeInfoViewData.Content;
			Position = cachedStereoTypeInfoViewData.Position;
		}
		protected override void CopyToViewData(ViewData viewData)
		{
			CachedStereoTypeTextSnippetViewData cachedStereoTypeInfoViewData = (CachedStereoTypeTextSnippetViewData)viewData;
			cachedStereoTypeInfoViewData.Name = Name;
			cachedStereoTypeInfoViewData.Content = Content;
			cachedStereoTypeInfoViewData.Position = Position;
		}
		protected override IEnumerable<EntityId> GetObservedEntityIds()
		{
			if (EntityId != null) yield return EntityId;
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
	}
}
