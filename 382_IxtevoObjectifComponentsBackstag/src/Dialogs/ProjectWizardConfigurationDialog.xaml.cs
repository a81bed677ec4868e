/*
 * Lets the user edit the project wizard configuration as XML and copies it into the dialog model
 * only on OK. On load, the editor's document gets a property-changed handler and is then filled
 * from ProjectWizardConfiguration. Every rebuilt syntax tree refreshes the error list and allows
 * saving only when no diagnostics remain. Picking an error row places the caret on it, translating
 * the stored position when the text has been edited since that parse.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors;
using Infragistics.Documents;
using Infragistics.Documents.Parsing;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Languages;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Dialogs
{
    /// <summary>
    /// <para>프로젝트 마법사 설정 다이얼로그.</para>
    /// <para>설정을 XML 형태로 편집할 수 있으며, XML 구문 검증을 통해 정확한 구문의 내용만 저장되도록 유도한다</para>
    /// </summary>
    public partial class ProjectWizardConfigurationDialog
    {
        /// <summary>
        ///     기본 생성자
        /// </summary>
        public ProjectWizardConfigurationDialog()
        {
            InitializeComponent();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        void OnOk(object sender, RoutedEventArgs e)
        {
            // Saving to memory with system default line endings yields the text that is stored in
            // the model.
            MemoryStream stream = new MemoryStream();

            XmlConfigurationEditor.Document.Save(stream, NewLineSequence.SystemDefault);

            // The stream is rewound after writing; reading from its end position would give an
            // empty string.
            stream.Seek(0, SeekOrigin.Begin);

            // The reader owns the MemoryStream and disposes it along with itself.
            using (StreamReader reader = new StreamReader(stream))
            {
                string content = reader.ReadToEnd();

                // A DataContext of another type discards the text, yet the dialog still closes
                // with a true result.
                ProjectWizardConfigurationDialogModel model = DataContext as ProjectWizardConfigurationDialogModel;
                if (model != null)
                {
                    model.ProjectWizardConfiguration = content;
                }
            }

            // Closes a dialog shown with ShowDialog, which then returns true.
            DialogResult = true;
        }

        private void XmlConfigurationEditorOnLoaded(object sender, RoutedEventArgs e)
        {
            XamSyntaxEditor editor = sender as XamSyntaxEditor;
            if (editor == null)
            {
                return;
            }

            // If the editor has no such model, no text is loaded and no error checking is
            // attached.
            ProjectWizardConfigurationDialogModel model = editor.DataContext as ProjectWizardConfigurationDialogModel;
            if (model == null)
            {
                return;
            }

            // Subscribing first lets the syntax tree of the loaded text update the error list and
            // save button straight away.
            editor.Document.PropertyChanged += DocumentPropertyChanged;
            editor.Document.InitializeText(model.ProjectWizardConfiguration);
        }

        /// <summary>
        /// Occurs whenever document property is changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Instance containing the event data.</param>
        private void DocumentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            TextDocument activeDocument = sender as TextDocument;
            if (activeDocument == null)
            {
                return;
            }

            // Update errors in UI on syntax tree is ready
            if (e.PropertyName != nameof(TextDocument.SyntaxTree))
            {
                return;
            }

            // Empty text is accepted as valid: the button is enabled, the list emptied, and no
            // diagnostics are requested.
            int documentLength = activeDocument.CurrentSnapshot.Length;
            if (documentLength == 0)
            {
                SaveButton.IsEnabled = true;
                ParsingErrorsList.ItemsSource = new List<SyntaxErrorInfo>();
                return;
            }

            // The span runs from offset 0 over the full length, so the diagnostics of the whole
            // document are gathered.
            TextSpan documentSpan = new TextSpan(0, documentLength);

            IEnumerable<NodeDiagnostic> rootNodeDiagnostics = activeDocument.SyntaxTree.RootNode.GetDiagnostics(documentSpan);

            // Saving stays possible only when not a single diagnostic is returned.
            SaveButton.IsEnabled = !rootNodeDiagnostics.Any();

            List<SyntaxErrorInfo> errorInfos = rootNodeDiagnostics
                .Select(diagnostic => new { diagnostic, span = diagnostic.SnapshotSpan })
                .Select(a => new { a, location = a.span.Snapshot.LocationFromOffset(a.span.Offset) })
                .Select(a => new SyntaxErrorInfo
                {
                    Message = a.a.diagnostic.Message,
                    Line = a.location.Line + 1,
                    Character = a.location.Character + 1,
                    Span = a.a.diagnostic.SnapshotSpan,
                    Type = Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Error
                })
                .ToList();

            // Assigning a new list each time replaces all rows with the newest parse results.
            ParsingErrorsList.ItemsSource = errorInfos;
        }

        /// <summary>
        /// Occurs whenever errorsList selection changed (navigates to error text position).
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="SelectionChangedEventArgs"/> instance containing the event data.</param>
        private void ParsingErorsListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox == null)
            {
                return;
            }

            // Nothing happens when no row is selected.
            SyntaxErrorInfo selectedError = listBox.SelectedItem as SyntaxErrorInfo;
            if (selectedError == null)
            {
                return;
            }

            TextDocumentSnapshot liveSnapshot = this.XmlConfigurationEditor.Document.CurrentSnapshot;

            // A span taken from the current snapshot can be used directly; otherwise its offset
            // must be carried through the later edits.
            if (selectedError.Span.Snapshot == liveSnapshot)
            {
                XmlConfigurationEditor.ActiveDocumentView.GoToOffset(selectedError.Span.Offset);
            }
            else
            {
                // With EdgeExclusive, text typed at the span's boundaries is not absorbed into it.
                SnapshotSpan spanInCurrent = selectedError.Span.TranslateTo(liveSnapshot, SpanTrackingMode.EdgeExclusive);
                XmlConfigurationEditor.ActiveDocumentView.GoToOffset(spanInCurrent.Offset);
            }

            // Returning focus to the editor lets the user fix the error at the caret right away.
            XmlConfigurationEditor.Focus();
        }
    }
}
