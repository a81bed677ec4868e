namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageXaml.Resources.Helpers
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Input;

    using Microsoft.Win32;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// The user dialog helper.
    /// </summary>
    internal static class UserDialogHelper
    {
        #region Static methods

        /// <summary>
        /// Tries to get user photo.
        /// </summary>
        /// <param name="photoAsByteArray">
        /// The photo as byte array.
        /// </param>
        /// <returns>
        /// The try get user photo bool.
        /// </returns>
        public static bool TryGetUserPhoto(out byte[] photoAsByteArray)
        {
            // The output is null whenever the method returns false, including when the user
            // cancels.
            photoAsByteArray = null;
            var dialog = new OpenFileDialog
            {
                InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures),
                RestoreDirectory = true,
                Filter = "Image Files | *.jpg; *.jpeg; *.png; *.gif"
            };
            // ShowDialog returns null when the dialog closes without a result, so null is treated
            // the same as a cancel.
            var isDialogOk = dialog.ShowDialog() ?? false;
            if (!isDialogOk)
            {
                return false;
            }

            // The file is read whole and then resized with 1000 passed as the size limit. A read
            // failure or resize failure is not caught here.
            var resizedImageByteArray = ImageService.ResizeImageByteArray(File.ReadAllBytes(dialog.FileName), 1000);
            photoAsByteArray = resizedImageByteArray;
            return true;
        }

        /// <summary>
        /// Determines whether [is initials valid] [the specified event arguments].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        /// <returns>
        ///   <c>true</c> if [is initials valid] [the specified event arguments]; otherwise, <c>false</c>.
        /// </returns>
        public static bool AreInitialsValid(TextCompositionEventArgs eventArguments)
        {
            // The pattern matches any character that is not a basic Latin letter. The result is
            // therefore true when the typed text contains such a character, which is the case that
            // should be blocked.
            var matchLettersRegEx = new Regex("[^a-zA-Z]");
            return matchLettersRegEx.IsMatch(eventArguments.Text);
        }

        /// <summary>
        /// Tries to retrieve view model from a visual element.
        /// </summary>
        /// <typeparam name="TViewModel">The type of <see cref="ViewModel"/>.</typeparam>
        /// <param name="sender">The sender visual element.</param>
        /// <param name="viewModel">The retrieved view model.</param>
        /// <returns><c>True</c> if the view model was retrieved; otherwise <c>false</c>.</returns>
        public static bool TryRetrieveViewModel<TViewModel>(object sender, out TViewModel viewModel)
            where TViewModel : ViewModel
        {
            FrameworkElement _;
            return TryRetrieveUIElementAndViewModel(sender, out _, out viewModel);
        }

        /// <summary>
        /// Tries to retrieve visual element and view model from a sender.
        /// </summary>
        /// <typeparam name="TVisualElement">The type of visual element.</typeparam>
        /// <typeparam name="TViewModel">The type of <see cref="ViewModel"/>.</typeparam>
        /// <param name="sender">The sender object.</param>
        /// <param name="visualElement">The retrieved visual element.</param>
        /// <param name="viewModel">The retrieved view model.</param>
        /// <returns><c>True</c> if the view model was retrieved; otherwise <c>false</c>.</returns>
        public static bool TryRetrieveUIElementAndViewModel<TVisualElement, TViewModel>(object sender, out TVisualElement visualElement, out TViewModel viewModel)
            where TVisualElement : FrameworkElement
            where TViewModel : ViewModel
        {
            visualElement = null;
            viewModel = null;

            var retrievedVisualElement = sender as TVisualElement;
            if (retrievedVisualElement == null)
            {
                return false;
            }

            visualElement = retrievedVisualElement;
            // This conversion yields null when the DataContext is of another type, so the check
            // below then returns false.
            viewModel = visualElement.DataContext as TViewModel;

            var retrievedViewModel = visualElement.DataContext as TViewModel;
            if (retrievedViewModel == null)
            {
                return false;
            }

            viewModel = retrievedViewModel;
            return true;
        }
        #endregion
    }
}
