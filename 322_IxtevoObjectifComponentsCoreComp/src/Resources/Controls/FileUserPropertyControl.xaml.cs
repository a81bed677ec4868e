/*
 * Lets a user attach a file to a property and later save it back to disk. Through an open dialog,
 * the selected file's name (without its directory) and its complete bytes are stored in FileName
 * and FileContent. Saving writes FileContent to a path chosen in a save dialog whose filter is
 * built from FileName's extension. FileType limits the open dialog to image files when it is Image
 * and otherwise leaves it unfiltered. The three dependency properties are the state shared between
 * the click handlers and any bindings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Microsoft.Win32;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Resources.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class FileUserPropertyControl : UserControl
    {
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register(nameof(FileName), typeof(string), typeof(FileUserPropertyControl));
        public static readonly DependencyProperty FileContentProperty = DependencyProperty.Register(nameof(FileContent), typeof(IList<byte>), typeof(FileUserPropertyControl));
        /// <summary>
        /// Only GetFilter reads this value, which sets the open dialog's filter.
        /// </summary>
        public static readonly DependencyProperty FileTypeProperty = DependencyProperty.Register(nameof(FileType), typeof(ByteArrayFormat), typeof(FileUserPropertyControl));

        public FileUserPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Name of the file/document.
        /// </summary>
        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        /// <summary>
        /// The actual file/document content, stored as a byte array.
        /// </summary>
        public IList<byte> FileContent
        {
            get { return (IList<byte>)GetValue(FileContentProperty); }
            set { SetValue(FileContentProperty, value); }
        }

        /// <summary>
        /// Format of the files allowed when selecting file content.
        /// </summary>
        public ByteArrayFormat FileType
        {
            get { return (ByteArrayFormat)GetValue(FileTypeProperty); }
            set { SetValue(FileTypeProperty, value); }
        }

        private void SelectFile_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog selectFileToAttachDialog = new OpenFileDialog();
            selectFileToAttachDialog.Title = "Open File";
            selectFileToAttachDialog.Filter = GetFilter();

            if (selectFileToAttachDialog.ShowDialog() == true)
            {
                // FileInfo.Name drops the directory, so C:\docs\plan.pdf is stored as plan.pdf.
                FileName = new FileInfo(selectFileToAttachDialog.FileName).Name;

                // The whole file is read into memory, and a byte array satisfies IList<byte>. If
                // the dialog is cancelled, both properties stay unchanged.
                FileContent = System.IO.File.ReadAllBytes(selectFileToAttachDialog.FileName);
            }
        }

        private void SaveFile_Click(object sender, RoutedEventArgs e)
        {
            // Saving needs both a name, for the extension, and content; otherwise nothing happens.
            if (string.IsNullOrEmpty(FileName) || FileContent == null)
            {
                return;
            }

            // Only the Extension of this FileInfo is used; "plan.pdf" gives ".pdf".
            var extension = new FileInfo(FileName);

            // Remove(0, 1) strips the leading dot, so ".pdf" yields "PDF Files | *.pdf". A name
            // without an extension falls back to an all-files filter.
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = extension.Extension,
                AddExtension = true,
                Filter = string.IsNullOrEmpty(extension.Extension)
                    ? "All Files | *.*"
                    : $"{extension.Extension.Remove(0, 1).ToUpper()} Files | *{extension.Extension}",
                OverwritePrompt = true,
                Title = "Save File"
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // ToArray builds the array that WriteAllBytes requires from the stored list.
                System.IO.File.WriteAllBytes(saveFileDialog.FileName, FileContent.ToArray());
            }
        }

        /// <summary>
        /// Every format other than Image returns null, which leaves the open dialog without a
        /// filter.
        /// </summary>
        private string GetFilter()
        {
            if (FileType == ByteArrayFormat.Image)
            {
                return "Image Files | *.jpg; *.jpeg; *.png; *.gif";
            }

            return null;
        }
    }
}
