/*
 * Code-behind for the search bar. A search starts on Return in the term field, Return released on
 * a selector, or activation of the search button. ExecuteSearchCommand checks the search string
 * with the ANTLR lexer and parser, runs ProjectSearchExtensionsSearchCommand and then sets
 * CanReset. Any later change to the term, selectors, search-kind toggle or cross-project box
 * clears CanReset again. Selector choices are copied into the ProjectSearchViewModel as entity
 * ids, and the reset handlers empty both selectors and the term.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Antlr.Runtime;
using Infragistics.Controls.Editors;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchInterpreter;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchViewModels.Commands;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using ErrorProvider = Ixtevo.RiaFramework.RiaViewModel.ErrorProvider;
using SelectionChangedEventArgs = Infragistics.Controls.Editors.SelectionChangedEventArgs;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchXaml.Controls
{
	/// <summary>
	/// Interaction logic for SearchFieldControl.xaml
	/// </summary>
	public partial class SearchFieldControl : UserControl
	{
		/// <summary>
		/// CanReset starts false; only ExecuteSearchCommand sets it to true.
		/// </summary>
		public static readonly DependencyProperty CanResetProperty = DependencyProperty.Register(
			"CanReset",
			typeof(bool),
			typeof(SearchFieldControl),
			new PropertyMetadata(false));

		/// <summary>
		/// flag to determin if the extendable reset button should be active
		/// It is set after a search and cleared when the searchTerm, query or searchtype changes
		/// </summary>
		public bool CanReset
		{
			get { return (bool)GetValue(CanResetProperty); }
			set { SetValue(CanResetProperty, value); }
		}


		public SearchFieldControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Every change event subscribed here leads to ToggleCanResetOnControlStateChanged, which
		/// clears CanReset.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			SearchTermField.TextChanged += OnSearchTermTextChanged;
			SearchStereotypeSelector.SelectionChanged += OnStereotypeSelectionChanged;
			SearchQuerySelector.SelectionChanged += OnQuerySelectionChanged;
			SearchKindToggleButton.Checked += OnSearchKindCheckedChanged;
			SearchKindToggleButton.Unchecked += OnSearchKindCheckedChanged;
			IsCrossProjectSearchCheckBox.Checked += OnCrossProjectCheckedChanged;
			IsCrossProjectSearchCheckBox.Unchecked += OnCrossProjectCheckedChanged;
		}

		private void OnSearchTermTextChanged(object sender, TextChangedEventArgs e)
		{
			ToggleCanResetOnControlStateChanged<ExtendedTextBox>(sender);
		}

		private void OnStereotypeSelectionChanged(object sender, EventArgs e)
		{
			ToggleCanResetOnControlStateChanged<XamComboEditor>(sender);
		}

		private void OnQuerySelectionChanged(object sender, EventArgs e)
		{
			ToggleCanResetOnControlStateChanged<XamComboEditor>(sender);
		}

		private void OnCrossProjectCheckedChanged(object sender, EventArgs e)
		{
			ToggleCanResetOnControlStateChanged<CheckBox>(sender);
		}

		private void OnSearchKindCheckedChanged(object sender, RoutedEventArgs e)
		{
			ToggleCanResetOnControlStateChanged<ToggleButton>(sender);
		}

		/// <summary>
		/// The type parameter only confirms that the sender is the expected control. A mismatched
		/// sender, or a CanReset that is already false, leaves the flag alone. For example, after a
		/// search CanReset is true; the first typed character fires TextChanged and sets it to
		/// false, and later typing changes nothing.
		/// </summary>
		private void ToggleCanResetOnControlStateChanged<TControl>(object sender)
			where TControl : class
		{
			var control = sender as TControl;
			if (control == null || !CanReset) return;
			CanReset = false;
		}

		/// <summary>
		/// Only Return starts a search here; e.Handled is not set, so every key still reaches the
		/// text box.
		/// </summary>
		private void SearchFieldPreviewKeyDown(object sender, KeyEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox == null)
				return;
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				ExecuteSearchCommand();
			}
		}

		/// <summary>
		/// For the selectors, Return is acted on at key up, after the key down has already passed
		/// through the combo editor.
		/// </summary>
		private void StereotypeSelectorPreviewKeyUp(object sender, KeyEventArgs e)
		{
			var comboEditor = sender as XamComboEditor;
			if (comboEditor == null)
				return;
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				ExecuteSearchCommand();
			}
		}

		private void QuerySelectorPreviewKeyUp(object sender, KeyEventArgs e)
		{
			var comboEditor = sender as XamComboEditor;
			if (comboEditor == null)
				return;
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				ExecuteSearchCommand();
			}
		}

		private void StereotypeSelectorPreviewKeyDown(object sender, KeyEventArgs e)
		{
			var comboEditor = sender as XamComboEditor;
			if (comboEditor == null)
				return;
		}

		private void QuerySelectorPreviewKeyDown(object sender, KeyEventArgs e)
		{
			var comboEditor = sender as XamComboEditor;
			if (comboEditor == null)
				return;
		}

		/// <summary>
		/// Execute the projectSearchViewModel ExecuteCommand if 
		/// - the view model is not null
		/// - no search is in progress
		/// - the search string is not null and the interpreter can parse the string
		/// - the queryCommand (projectSearchExtensionsSearch) can execute
		/// - the queryCommand (projectSearchExtensionsSearch) is executed
		/// </summary>
		private void ExecuteSearchCommand()
		{
			// The syntax check runs only when the view model exists, no search is in progress and
			// the search string is not blank; in every other case control goes straight to the
			// command's CanExecute.
			var searchViewModel = DataContext as ProjectSearchViewModel;
			if (searchViewModel != null && !searchViewModel.IsSearchInProgress && !String.IsNullOrWhiteSpace(searchViewModel.SearchString))
			{
				var lexer = new SearchInterpreterLexer(new ANTLRStringStream(searchViewModel.SearchString));
				var parser = new SearchInterpreterParser(new CommonTokenStream(lexer));
				parser.parse();
				// Lexer and parser error counts are added together, so one error from either stage
				// reports an error through ErrorProvider and stops the search.
				if ((parser.NumberOfSyntaxErrors + lexer.NumberOfSyntaxErrors) > 0)
				{
					ErrorProvider.Instance.AddError(new Exception("FulltextSearch_SearchTerm_NotValid"));
					return;
				}
			}

			// A new command instance is built for each search; if it cannot execute for this view
			// model, nothing changes, CanReset included.
			var searchCommand = new ProjectSearchExtensionsSearchCommand();
			if (!searchCommand.CanExecute(searchViewModel))
				return;
			searchCommand.Execute(searchViewModel, null);
			// CanReset is set only after Execute returns, and then focus moves back to the term
			// field.
			CanReset = true;
			FocusHelper.Focus(SearchTermField);
		}


		private void ComboEditorOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			var comboEditor = sender as XamComboEditor;
			if (comboEditor == null)
				return;

			var projectSearchViewModel = comboEditor.DataContext as ProjectSearchViewModel;
			if (projectSearchViewModel == null)
				return;

			// A cleared selection gives a null SelectedItem and returns early, so
			// SelectedStereoTypeId keeps its previous value.
			var searchStereotypeViewModel = comboEditor.SelectedItem as SearchStereotypeViewModel;
			if (searchStereotypeViewModel == null)
				return;

			projectSearchViewModel.SelectedStereoTypeId = searchStereotypeViewModel.EntityId;
		}

		private void QueryComboEditorOnSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			var comboEditor = sender as XamComboEditor;
			if (comboEditor == null)
				return;

			var projectSearchViewModel = comboEditor.DataContext as ProjectSearchViewModel;
			if (projectSearchViewModel == null)
				return;

			// As with stereotypes, a null SelectedItem leaves SelectedQueryId unchanged.
			var queryViewModel = comboEditor.SelectedItem as SearchQueryViewModel;
			if (queryViewModel == null)
				return;

			projectSearchViewModel.SelectedQueryId = queryViewModel.EntityId;
		}

		private void OnPreviewMouseUpReset(object sender, MouseButtonEventArgs e)
		{
			var btn = sender as TransparentButton;
			if (btn == null)
				return;
			var viewModel = btn.DataContext as ProjectSearchViewModel;
			if (viewModel == null)
				return;

			// Index -1 empties each selector. Setting the term to empty raises TextChanged when it
			// was not already empty, which clears CanReset.
			SearchStereotypeSelector.SelectedIndex = -1;
			SearchQuerySelector.SelectedIndex = -1;
			SearchTermField.Text = String.Empty;
			SearchTermField.Focus();
		}
		private void OnPreviewKeyDownReset(object sender, KeyEventArgs e)
		{
			var btn = sender as TransparentButton;
			if (btn == null)
				return;
			// Return or Space on the reset button performs the same reset as a mouse click.
			if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Space)
			{
				var viewModel = btn.DataContext as ProjectSearchViewModel;
				if (viewModel == null)
					return;

				SearchStereotypeSelector.SelectedIndex = -1;
				SearchQuerySelector.SelectedIndex = -1;
				SearchTermField.Text = String.Empty;
				SearchTermField.Focus();
			}
		}

		private void OnPreviewKeyDownSearch(object sender, KeyEventArgs e)
		{
			var btn = sender as TransparentButton;
			if (btn == null)
				return;
			// Return or Space on the search button starts a search, as a click does.
			if (e.Key == Key.Return || e.Key == Key.Return || e.Key == Key.Space)
			{
				ExecuteSearchCommand();
			}
		}

		private void OnPreviewMouseUpSearch(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			var btn = sender as TransparentButton;
			if (btn == null)
				return;

			// The search runs on the preview mouse-up, which tunnels to the button before its own
			// handling of the release.
			ExecuteSearchCommand();
		}
	}
}
