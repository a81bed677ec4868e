/*
 * Code-behind for a method dialog that blocks keys and closing while a save command works. It
 * opens the method's code through MethodViewCodeCommand and fills a blank constructor declaration
 * from the entered name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.LanguageComponent.LanguageCommon.Const;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaXamlView;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassXaml.Dialogs
{
    public partial class MethodDialog
    {
        public MethodDialog()
        {
            InitializeComponent();
        }

        private void DockPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handling the tunnelling preview event keeps keystrokes from reaching the panel's
            // controls during a save.
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Handled = true;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // When a button or command is missing, closing proceeds; otherwise a running save
            // cancels it.
            if (SaveAndNewButton == null || SaveAndNewButton.Command == null ||
                SaveButton == null || SaveButton.Command == null)
            {
                return;
            }
            if (((ViewCommand)SaveAndNewButton.Command).IsWorking || ((ViewCommand)SaveButton.Command).IsWorking)
            {
                e.Cancel = true;
            }
        }

        private void OnShowCode(object sender, RoutedEventArgs e)
        {
            MethodViewCodeCommand command = new MethodViewCodeCommand();
            // The dialog model is resolved to its MethodViewModel through ViewModelService, and
            // the command receives that view model together with the DataContext.
            MethodViewModel arg = ViewModelService.QueryViewModel<MethodViewModel>((MethodDialogModel)this.DataContext, 0, null);
            command.Execute(arg, this.DataContext);
        }

        private void TxtName_OnLostFocus(object sender, RoutedEventArgs e)
        {
            MethodDialogModel dataContext = this.DataContext as MethodDialogModel;
            // Only constructors get a generated declaration; other method kinds return here
            // unchanged.
            if (dataContext == null || dataContext.Declaration == null ||
                dataContext.Kind != MethodKind.METHODKIND_CONSTRUCTOR)
            {
                return;
            }
            // A blank name gives nothing to build from, and existing declaration text is never
            // overwritten.
            if (string.IsNullOrWhiteSpace(dataContext.Declaration.SemanticName))
                return;
            if (!string.IsNullOrWhiteSpace(dataContext.Declaration.DeclarationAsString))
                return;

            // The return type depends on the language: "nothing" for the modeling language, "void"
            // for all others.
            string returnType =
                dataContext.Declaration.Language.LanguageType == LanguageType.ModelingLanguage ? "nothing" :
                "void";

            try
            {
                string plainName = ElementName.Create(dataContext.Declaration.SemanticName).ToIdentifier().Value;
                // For example, a non-modeling language with the identifier Foo yields "void
                // Foo()"; any exception is swallowed and leaves the text blank.
                dataContext.Declaration.DeclarationAsString = string.Format("{0} {1}()", returnType, plainName);
            }
            catch { }
        }
    }
}
