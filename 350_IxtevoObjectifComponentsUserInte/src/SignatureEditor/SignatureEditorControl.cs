using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor
{
    /// <summary>
    /// The editor of a member's declaration (signature) in the class dialogs: a text box the
    /// dialogs name txtDeclaration.
    /// </summary>
    public class SignatureEditorControl : TextBox
    {
    }
}
