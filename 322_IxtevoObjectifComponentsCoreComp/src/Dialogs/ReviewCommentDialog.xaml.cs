using System.Windows;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Dialogs
{
    /// <summary>
    /// A reviewer's comment on a review: the comment and, in ReviewCommentControl, the review's
    /// content and the save command that stores it and closes the dialog.
    /// </summary>
    public partial class ReviewCommentDialog : Window
    {
        public ReviewCommentDialog()
        {
            InitializeComponent();
        }
    }
}
