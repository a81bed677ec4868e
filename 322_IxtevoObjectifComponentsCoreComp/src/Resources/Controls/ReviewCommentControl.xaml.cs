/*
 * Code-behind for a review comment view that swallows key input while its save command is running
 * and shows the dialog's review content in a read-only rich text viewer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.RichTextEditor;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
	/// <summary>
	/// Interaction logic for ReviewCommentControl.xaml
	/// </summary>
	public partial class ReviewCommentControl
	{
		public ReviewCommentControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Preview key events tunnel down before child controls see them, so marking the event
		/// handled while the save command reports IsWorking blocks typing during a save; the cast
		/// expects the button's command to be a ViewCommand.
		/// </summary>
		private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (SaveButton == null || SaveButton.Command == null)
			{
				return;
			}

			if (((ViewCommand)SaveButton.Command).IsWorking)
			{
				e.Handled = true;
			}
		}

		/// <summary>
		/// Reads the control's own DataContext, not the ScrollViewer's. It builds a read-only
		/// viewer and replaces it with a new one whenever ReviewContent changes. Each call
		/// subscribes a further handler, and any exception thrown during setup is caught and
		/// ignored.
		/// </summary>
		private void ScrollViewer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			try
			{
				if (sender is not ScrollViewer scrollViewer)
				{
					return;
				}

				if (DataContext is not ReviewCommentDialogModel dialog)
				{
					return;
				}

				var richTextEditorWithPreview = new RichTextEditorWithPreview
				{
					IsReadOnly = true,
					FormattedTextValue = dialog.ReviewContent
				};

				scrollViewer.Content = richTextEditorWithPreview;

				dialog.PropertyChanged += (s, e2) =>
				{
					if (e2.PropertyName != nameof(dialog.ReviewContent))
					{
						return;
					}

					var viewer = new RichTextEditorWithPreview
					{
						IsReadOnly = true,
						FormattedTextValue = dialog.ReviewContent
					};

					scrollViewer.Content = viewer;
				};
			}
			catch
			{
				// empty
			}
		}
	}
}
