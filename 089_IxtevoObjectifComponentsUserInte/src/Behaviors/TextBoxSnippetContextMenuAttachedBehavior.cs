using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;
using LocalizationManager = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Behaviors;

/// <summary>
/// Implementation of an context menu with additional menu items for text snippets. The context menu will be attached only if the IsActive property for this attached behavior is
/// set to <c>true</c>.
/// </summary>
public class TextBoxSnippetContextMenuAttachedBehavior
{
    #region Attached properties

    /// <summary>
    /// Identifies the attached IsActive property.
    /// </summary>
    public static readonly DependencyProperty IsActiveProperty =
        DependencyProperty.RegisterAttached("IsActive", typeof(bool), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new UIPropertyMetadata(false, OnIsActiveChanged));

    /// <summary>
    /// Identifiers the attached IsContextMenuValid property.
    /// </summary>
    public static readonly DependencyProperty IsContextMenuValidProperty =
        DependencyProperty.RegisterAttached("IsContextMenuValid", typeof(bool), typeof(TextBoxSnippetContextMenuAttachedBehavior), new UIPropertyMetadata(false));

    /// <summary>
    /// Identifies the attached ContextElement property.
    /// </summary>
    public static readonly DependencyProperty ContextElementProperty =
        DependencyProperty.RegisterAttached("ContextElement", typeof(object), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, OnContextElementChanged));

    /// <summary>
    /// Identifies the ContextStereoTypeId which overrides the DefaultContextStereoTypeId.
    /// </summary>
    public static readonly DependencyProperty ContextStereoTypeIdProperty =
        DependencyProperty.RegisterAttached("ContextStereoTypeId", typeof(EntityId), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the default context stereo type id.
    /// </summary>
    public static readonly DependencyProperty DefaultContextStereoTypeIdProperty =
        DependencyProperty.RegisterAttached("DefaultContextStereoTypeId", typeof(EntityId), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the context entity id which overrides the default context entity id or more generic the data context / element view model.
    /// </summary>
    public static readonly DependencyProperty ContextEntityIdProperty =
        DependencyProperty.RegisterAttached("ContextEntityId", typeof(EntityId), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the default context element id.
    /// </summary>
    public static readonly DependencyProperty DefaultContextEntityIdProperty =
        DependencyProperty.RegisterAttached("DefaultContextEntityId", typeof(EntityId), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the available text snippets for textbox.
    /// </summary>
    public static readonly DependencyProperty AvailableTextSnippetsProperty =
        DependencyProperty.RegisterAttached("AvailableTextSnippets", typeof(List<TextSnippetViewModel>), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the insert text snippet name.
    /// </summary>
    public static readonly DependencyProperty InsertTextSnippetNameProperty =
        DependencyProperty.RegisterAttached("InsertTextSnippetName", typeof(bool), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(false, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the insert text snippet command.
    /// </summary>
    public static readonly DependencyProperty InsertTextSnippetCommandProperty =
        DependencyProperty.RegisterAttached("InsertTextSnippetCommand", typeof(RoutedCommand), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the command which is called when the available text snippets has been changed.
    /// </summary>
    public static readonly DependencyProperty TextSnippetsChangedCommandProperty =
        DependencyProperty.RegisterAttached("TextSnippetsChangedCommand", typeof(RoutedCommand), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the command which is called when the plain text paste is done.
    /// </summary>
    public static readonly DependencyProperty PastePlainTextCommandProperty =
        DependencyProperty.RegisterAttached("PastePlainTextCommand", typeof(RoutedCommand), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the command which is called for formatting character.
    /// </summary>
    public static readonly DependencyProperty FormattingResetCharacterFormatCommandProperty =
        DependencyProperty.RegisterAttached("FormattingResetCharacterFormatCommand", typeof(RoutedCommand), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the command which is called for formatting paragraph.
    /// </summary>
    public static readonly DependencyProperty FormattingResetParagraphFormatCommandProperty =
        DependencyProperty.RegisterAttached("FormattingResetParagraphFormatCommand", typeof(RoutedCommand), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));

    /// <summary>
    /// Identifies the command which is called for resetting all formatting.
    /// </summary>
    public static readonly DependencyProperty FormattingResetAllFormattingsCommandProperty =
        DependencyProperty.RegisterAttached("FormattingResetAllFormattingsCommand", typeof(RoutedCommand), typeof(TextBoxSnippetContextMenuAttachedBehavior),
        new FrameworkPropertyMetadata(null, AttachedPropertyChanged));


    #endregion

    #region Routed commands

    /// <summary>
    /// The insert text snippet command is handled by the TextBoxSnippetContextMenuAttachedBehavior class itself, so we don't need any handling
    /// logic in the view itself.
    /// </summary>
    private static readonly RoutedCommand InsertTextSnippetCommand = new RoutedCommand("InsertTextSnippet", typeof(TextBoxSnippetContextMenuAttachedBehavior));

    /// <summary>
    /// Initializes static members of the <see cref="TextBoxSnippetContextMenuAttachedBehavior"/> class.
    /// </summary>
    static TextBoxSnippetContextMenuAttachedBehavior()
    {
        // Register Command
        CommandManager.RegisterClassCommandBinding(typeof(TextBoxBase), new CommandBinding(InsertTextSnippetCommand, InsertTextSnippet_Executed));
    }

    #endregion

    #region Getter/Setter

    /// <summary>
    /// Gets the value of the IsActive property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static bool GetIsActive(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsActiveProperty);
    }

    public static void SetIsActive(DependencyObject obj, bool value)
    {
        obj.SetValue(IsActiveProperty, value);
    }

    /// <summary>
    /// Gets the IsContextMenuValid attached property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static bool GetIsContextMenuValid(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsContextMenuValidProperty);
    }

    /// <summary>
    /// Sets the IsContextMenuValid attached property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <param name="value">The property value.</param>
    public static void SetIsContextMenuValid(DependencyObject obj, bool value)
    {
        obj.SetValue(IsContextMenuValidProperty, value);
    }

    /// <summary>
    /// Gets the value of the ContextStereoTypeId property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static EntityId GetContextStereoTypeId(DependencyObject obj)
    {
        return (EntityId)obj.GetValue(ContextStereoTypeIdProperty);
    }

    public static void SetContextStereoTypeId(DependencyObject obj, EntityId value)
    {
        obj.SetValue(ContextStereoTypeIdProperty, value);
    }

    /// <summary>
    /// Gets the value of the DefaultContextStereoTypeId property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static EntityId GetDefaultContextStereoTypeId(DependencyObject obj)
    {
        return (EntityId)obj.GetValue(DefaultContextStereoTypeIdProperty);
    }

    public static void SetDefaultContextStereoTypeId(DependencyObject obj, EntityId value)
    {
        obj.SetValue(DefaultContextStereoTypeIdProperty, value);
    }

    /// <summary>
    /// Gets the value of the ContextEntityId property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static EntityId GetContextEntityId(DependencyObject obj)
    {
        return (EntityId)obj.GetValue(ContextEntityIdProperty);
    }

    public static void SetContextEntityId(DependencyObject obj, EntityId value)
    {
        obj.SetValue(ContextEntityIdProperty, value);
    }

    /// <summary>
    /// Gets the value of the DefaultContextEntityId property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static EntityId GetDefaultContextEntityId(DependencyObject obj)
    {
        return (EntityId)obj.GetValue(DefaultContextEntityIdProperty);
    }

    public static void SetDefaultContextEntityId(DependencyObject obj, EntityId value)
    {
        obj.SetValue(DefaultContextEntityIdProperty, value);
    }

    /// <summary>
    /// Gets the value of the InsertTextSnippetName property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static bool GetInsertTextSnippetName(DependencyObject obj)
    {
        return (bool)obj.GetValue(InsertTextSnippetNameProperty);
    }

    public static void SetInsertTextSnippetName(DependencyObject obj, bool value)
    {
        obj.SetValue(InsertTextSnippetNameProperty, value);
    }

    /// <summary>
    /// Gets the value of the AvailableTextSnippets property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static List<TextSnippetViewModel> GetAvailableTextSnippets(DependencyObject obj)
    {
        return (List<TextSnippetViewModel>)obj.GetValue(AvailableTextSnippetsProperty);
    }

    public static void SetAvailableTextSnippets(DependencyObject obj, List<TextSnippetViewModel> value)
    {
        obj.SetValue(AvailableTextSnippetsProperty, value);
    }

    /// <summary>
    /// Gets the value of the InsertTextSnippetCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static RoutedCommand GetInsertTextSnippetCommand(DependencyObject obj)
    {
        return (RoutedCommand)obj.GetValue(InsertTextSnippetCommandProperty);
    }

    public static void SetInsertTextSnippetCommand(DependencyObject obj, RoutedCommand value)
    {
        obj.SetValue(InsertTextSnippetCommandProperty, value);
    }

    /// <summary>
    /// Gets the value of the TextSnippetsChangedCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static RoutedCommand GetTextSnippetsChangedCommand(DependencyObject obj)
    {
        return (RoutedCommand)obj.GetValue(TextSnippetsChangedCommandProperty);
    }

    /// <summary>
    /// Sets the value of the TextSnippetsChangedCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <param name="value">The property value.</param>
    public static void SetTextSnippetsChangedCommand(DependencyObject obj, RoutedCommand value)
    {
        obj.SetValue(TextSnippetsChangedCommandProperty, value);
    }

    /// <summary>
    /// Gets the value of the PastePlainTextCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static RoutedCommand GetPastePlainTextCommand(DependencyObject obj)
    {
        return (RoutedCommand)obj.GetValue(PastePlainTextCommandProperty);
    }

    public static void SetPastePlainTextCommand(DependencyObject obj, RoutedCommand value)
    {
        obj.SetValue(PastePlainTextCommandProperty, value);
    }

    /// <summary>
    /// Gets the value of the FormattingResetCharacterFormatCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static RoutedCommand GetFormattingResetCharacterFormatCommand(DependencyObject obj)
    {
        return (RoutedCommand)obj.GetValue(FormattingResetCharacterFormatCommandProperty);
    }

    public static void SetFormattingResetCharacterFormatCommand(DependencyObject obj, RoutedCommand value)
    {
        obj.SetValue(FormattingResetCharacterFormatCommandProperty, value);
    }

    /// <summary>
    /// Gets the value of the FormattingResetParagraphFormatCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static RoutedCommand GetFormattingResetParagraphFormatCommand(DependencyObject obj)
    {
        return (RoutedCommand)obj.GetValue(FormattingResetParagraphFormatCommandProperty);
    }

    public static void SetFormattingResetParagraphFormatCommand(DependencyObject obj, RoutedCommand value)
    {
        obj.SetValue(FormattingResetParagraphFormatCommandProperty, value);
    }

    /// <summary>
    /// Gets the value of the FormattingResetAllFormattingsCommand property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static RoutedCommand GetFormattingResetAllFormattingsCommand(DependencyObject obj)
    {
        return (RoutedCommand)obj.GetValue(FormattingResetAllFormattingsCommandProperty);
    }

    public static void SetFormattingResetAllFormattingsCommand(DependencyObject obj, RoutedCommand value)
    {
        obj.SetValue(FormattingResetAllFormattingsCommandProperty, value);
    }

    /// <summary>
    /// Gets the value of the ContextElement property.
    /// </summary>
    /// <param name="obj">Object on which this property will set.</param>
    /// <returns>This method returns the value of this property.</returns>
    public static object GetContextElement(DependencyObject obj)
    {
        return obj.GetValue(ContextElementProperty);
    }
    public static void SetContextElement(DependencyObject obj, object value)
    {
        obj.SetValue(ContextElementProperty, value);
    }



    #endregion

    // The attached property have been changed. So the context menu need an update.
    private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // handle if IsActive is changed.
        if (d is not TextBoxBase associatedObject)
        {
            return;
        }
        if (e.NewValue is not bool)
        {
            return;
        }
        // The menu is only replaced when the value flips; setting the same value again raises no
        // change, so handlers are never attached twice by this path.
        if ((bool)e.NewValue)
        {
            Attach(associatedObject);
        }
        else
        {
            Detach(associatedObject);
        }
    }

    private static void Attach(TextBoxBase associatedObject)
    {
        associatedObject.IsEnabledChanged += AssociatedObject_IsEnabledChanged;
        associatedObject.DataContextChanged += AssociatedObject_DataContextChanged;
        associatedObject.Loaded += AssociatedObject_Loaded;
        associatedObject.Unloaded += AssociatedObject_Unloaded;
        associatedObject.ContextMenuOpening += AssociatedObject_ContextMenuOpening;

        // The default ids must be bound before the first invalidation, so that the changed command
        // already sees the resolved stereotype and entity.
        SetDefaultContextBinding(associatedObject);
        InvalidateContextMenu(associatedObject);
    }

    private static void Detach(TextBoxBase associatedObject)
    {
        associatedObject.IsEnabledChanged -= AssociatedObject_IsEnabledChanged;
        associatedObject.DataContextChanged -= AssociatedObject_DataContextChanged;
        associatedObject.Loaded -= AssociatedObject_Loaded;
        associatedObject.Unloaded -= AssociatedObject_Unloaded;

        // The IsReadOnly listener is added on Loaded rather than in Attach, but it has to be
        // removed here as well; otherwise a text box detached while loaded keeps the handler.
        DependencyPropertyDescriptor.FromProperty(TextBoxBase.IsReadOnlyProperty, typeof(TextBoxBase)).RemoveValueChanged(associatedObject, AssociatedObject_IsReadOnlyChanged);

        BindingOperations.ClearBinding(associatedObject, DefaultContextStereoTypeIdProperty);
        BindingOperations.ClearBinding(associatedObject, DefaultContextEntityIdProperty);

        // Rebuilding after IsActive is set to false leaves a menu without the snippet submenu,
        // because IsValidTextBoxForTextSnippets checks IsActive. The opening handler is removed
        // last, so this final menu stays in place.
        ReBuildContextMenu(associatedObject);
        associatedObject.ContextMenuOpening -= AssociatedObject_ContextMenuOpening;
    }

    /// <summary>
    /// This is the only place the full menu is built while the behavior is active; it runs just
    /// when an earlier invalidation cleared IsContextMenuValid.
    /// </summary>
    private static void AssociatedObject_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }
        if (!GetIsContextMenuValid(textbox))
        {
            ReBuildContextMenu(textbox);
        }
    }

    private static void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }

        // The descriptor keeps a strong reference to the text box. Adding it on Loaded and
        // removing it on Unloaded keeps an unloaded text box from being held alive by it.
        DependencyPropertyDescriptor.FromProperty(TextBoxBase.IsReadOnlyProperty, typeof(TextBoxBase)).AddValueChanged(textbox, AssociatedObject_IsReadOnlyChanged);

        InvalidateContextMenu(textbox);
    }

    private static void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }

        DependencyPropertyDescriptor.FromProperty(TextBoxBase.IsReadOnlyProperty, typeof(TextBoxBase)).RemoveValueChanged(textbox, AssociatedObject_IsReadOnlyChanged);
    }

    private static void AssociatedObject_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }

        SetDefaultContextBinding(textbox);
        InvalidateContextMenu(textbox);
    }

    /// <summary>
    /// Changing ContextElement redirects which view model supplies the default ids, so the bindings
    /// are rebuilt before the menu is invalidated.
    /// </summary>
    private static void OnContextElementChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not TextBoxBase textbox)
        {
            return;
        }

        SetDefaultContextBinding(textbox);
        InvalidateContextMenu(textbox);
    }

    private static void AssociatedObject_IsReadOnlyChanged(object sender, EventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }

        InvalidateContextMenu(textbox);
    }

    private static void AssociatedObject_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }

        InvalidateContextMenu(textbox);
    }

    // The attached property have been changed.
    /// <param name="dependencyObject">The dependency object.</param>
    /// <param name="e">The event args.</param>
    private static void AttachedPropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not TextBoxBase textbox)
        {
            return;
        }

        InvalidateContextMenu(textbox);
    }

    // The insert text snippet command has been executed.
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private static void InsertTextSnippet_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        if (sender is not TextBoxBase textbox)
        {
            return;
        }

        // Retrieve available text snippets.
        var textSnippets = GetTextSnippets(textbox);
        if (!textSnippets.Any())
        {
            return;
        }

        // Resolve the selected text snippet.
        if (e.Parameter is not TextSnippetViewModel textSnippet)
        {
            // The command is called by the context menu. There is no text snippet at this moment, so we have to ask the user which one should be used.
            textSnippet = null;
            // GetTextSnippets is evaluated again here and may return a fresh list from the service
            // when no AvailableTextSnippets list is attached.
            var dialogModel = TextSnippetService.QuerySelectTextSnippetDialog(GetStereoTypeId(textbox), GetStereoTypeContextEntityId(textbox), GetTextSnippets(textbox));
            if (ViewService.ShowDialog(dialogModel, null))
            {
                textSnippet = dialogModel.SelectedTextSnippet;
            }
        }

        if (textSnippet != null)
        {
            // The value is boxed, so Equals(true) compares it as a bool; a false or unset value
            // falls through to placeholder resolution.
            if (textbox.GetValue(InsertTextSnippetNameProperty).Equals(true))
            {
                // Insert only the textsnippet-name
                InsertTextSnippetContent(textbox, TextSnippetService.GetTextSnippetPlaceholder(textSnippet.Name));
            }
            else
            {
                // Resolve the all placeholders.
                InsertTextSnippetContent(textbox, TextSnippetService.ResolveTextSnippetPlaceholders(textSnippets, textSnippet, !IsMultiLineTextBox(textbox)));
            }
        }
    }

    private static bool IsMultiLineTextBox(TextBoxBase associatedObject)
    {
        if (associatedObject is TextBox textBox)
        {
            // A TextBox with NoWrap counts as single-line, and the resolver is then asked to
            // produce single-line text (the flag passed is the negation of this result).
            return textBox.TextWrapping != TextWrapping.NoWrap;
        }

        return true;
    }

    // Insert some text at the current caret position.
    /// <param name="associatedObject">The associated object.</param>
    /// <param name="textToInsert">The text to insert.</param>
    private static void InsertTextSnippetContent(TextBoxBase associatedObject, string textToInsert)
    {
        // Null or empty text is skipped, and a read-only or disabled box is never edited, even
        // when the command comes from elsewhere than the menu.
        if (associatedObject.IsReadOnly || !associatedObject.IsEnabled || string.IsNullOrEmpty(textToInsert))
        {
            return;
        }

        // Only TextBox is handled; for any other TextBoxBase the call ends here without inserting
        // anything.
        try
        {
            if (associatedObject is TextBox textbox)
            {
                InsertTextSnippetContentInTextBox(textbox, textToInsert);
            }
        }
        catch { }
    }

    private static void InsertTextSnippetContentInTextBox(TextBox associatedObject, string textToInsert)
    {
        if (associatedObject.IsReadOnly || !associatedObject.IsEnabled || string.IsNullOrEmpty(textToInsert))
        {
            return;
        }

        // Restore selection.
        try
        {
            // Replacing Text resets the selection, so the start and length are read first to place
            // the caret afterwards.
            var selectionStart = associatedObject.SelectionStart;
            var selectionLength = associatedObject.SelectionLength;
            if (selectionLength == 0)
            {
                // With no selection, the text is inserted at the caret. Example: "abcd" with the
                // caret at 2 and "XY" inserted gives "abXYcd" with the caret at 4.
                associatedObject.Text = associatedObject.Text.Insert(selectionStart, textToInsert);
                selectionStart = selectionStart + textToInsert.Length;
            }
            else
            {
                // With a selection, the selected range is replaced. Example: "abcdef" with start 1
                // and length 3 and "Z" inserted gives "aZef" with the caret at 2.
                var firstPart = associatedObject.Text.Substring(0, selectionStart);
                var secondPart = associatedObject.Text.Substring(selectionStart + selectionLength);

                associatedObject.Text = firstPart + textToInsert + secondPart;
                selectionStart = selectionStart + textToInsert.Length;
                selectionLength = 0;
            }

            // Focus is set before the caret so the moved caret shows in the text box that receives
            // focus.
            associatedObject.Focus();
            associatedObject.SelectionStart = selectionStart;
        }
        catch { }
    }

    /// <summary>
    /// Replaces the menu with a Copy-only placeholder and marks it invalid, so the full menu is
    /// built lazily on the next ContextMenuOpening instead of on every property change.
    /// </summary>
    private static void InvalidateContextMenu(TextBoxBase textbox)
    {
        try
        {
            // A placeholder menu must exist, because WPF raises ContextMenuOpening only when the
            // element has a ContextMenu; without one the rebuild would never run.
            ContextMenu contextMenu = new();
            contextMenu.Items.Add(ApplicationCommands.Copy);
            textbox.ContextMenu = contextMenu;

            SetIsContextMenuValid(textbox, false);

            // The changed command runs on every invalidation, including those from Attach, Loaded
            // and DataContextChanged, so its handler may see many calls in a row.
            ExecuteTextSnippetsChangedCommand(textbox);
        }
        catch { }
    }

    // The context menu need an update.
    private static void ReBuildContextMenu(TextBoxBase textbox)
    {
        try
        {
            ContextMenu contextMenu = new();

            // A read-only or disabled text box gets Copy only; the snippet and formatting entries
            // depend on the editable branch below.
            if (textbox.IsReadOnly || !textbox.IsEnabled)
            {
                contextMenu.Items.Add(ApplicationCommands.Copy);
            }
            else
            {
                contextMenu.Items.Add(ApplicationCommands.Cut);
                contextMenu.Items.Add(ApplicationCommands.Copy);
                contextMenu.Items.Add(ApplicationCommands.Paste);

                // Paste plain text.
                if (textbox.GetValue(PastePlainTextCommandProperty) is RoutedCommand pastePlainTextCommand)
                {
                    contextMenu.Items.Add(new MenuItem
                    {
                        Header = LocalizationManager.Instance.LocalizeString("RtfEditor_PastePlainText"),
                        Command = pastePlainTextCommand
                    });
                }

                // Formatting Commands 
                var resetCharacterFormatCommand = textbox.GetValue(FormattingResetCharacterFormatCommandProperty) as RoutedCommand;
                var resetParagraphFormatCommand = textbox.GetValue(FormattingResetParagraphFormatCommandProperty) as RoutedCommand;
                var resetAllFormattingCommand = textbox.GetValue(FormattingResetAllFormattingsCommandProperty) as RoutedCommand;

                // Formatting sub-menu
                if (resetCharacterFormatCommand != null || resetParagraphFormatCommand != null || resetAllFormattingCommand != null)
                {
                    contextMenu.Items.Add(new Separator());

                    MenuItem formattingMenu = new()
                    {
                        Header = LocalizationManager.Instance.LocalizeString("FormattingMenu_Formatting")
                    };

                    contextMenu.Items.Add(formattingMenu);

                    if (resetCharacterFormatCommand != null)
                    {
                        formattingMenu.Items.Add(new MenuItem
                        {
                            Header = LocalizationManager.Instance.LocalizeString("FormattingMenu_ResetCharacterFormat"),
                            Command = resetCharacterFormatCommand
                        });
                    }

                    if (resetParagraphFormatCommand != null)
                    {
                        formattingMenu.Items.Add(new MenuItem
                        {
                            Header = LocalizationManager.Instance.LocalizeString("FormattingMenu_ResetParagraphFormat"),
                            Command = resetParagraphFormatCommand
                        });
                    }

                    if (resetAllFormattingCommand != null)
                    {
                        formattingMenu.Items.Add(new MenuItem
                        {
                            Header = LocalizationManager.Instance.LocalizeString("FormattingMenu_ResetAllFormattings"),
                            Command = resetAllFormattingCommand
                        });
                    }
                }

                // Text snippet specific menu items.
                if (IsValidTextBoxForTextSnippets(textbox))
                {
                    var textSnippets = GetTextSnippets(textbox);
                    if (textSnippets.Any())
                    {
                        contextMenu.Items.Add(new Separator());

                        MenuItem menuItem = new()
                        {
                            Header = LocalizationManager.Instance.LocalizeString("TextBoxWithSnippetMenu_InsertTextSnippet")
                        };

                        contextMenu.Items.Add(menuItem);

                        var tooManyAvailableTextSnippets = false;

                        // User-defined snippets come first and are capped at 10 menu entries. For
                        // example, with 25 user snippets, 10 are listed and the flag is set, so a
                        // "More" entry leads to the selection dialog.
                        foreach (var s in textSnippets.Where(s => !s.IsBuiltIn))
                        {
                            menuItem.Items.Add(new MenuItem { Header = s.Name, Command = GetInsertTextSnippetMenuCommand(textbox), CommandParameter = s });
                            // The count includes only what has been added so far, and all of it is
                            // user snippets at this point, so the cap applies to them alone;
                            // built-in snippets are always all listed.
                            if (menuItem.Items.Count >= 10)
                            {
                                tooManyAvailableTextSnippets = true;
                                break;
                            }
                        }

                        // A separator is added only when user snippets precede the built-ins, so
                        // the submenu never starts with one.
                        if (textSnippets.Where(s => s.IsBuiltIn).Any())
                        {
                            if (menuItem.Items.Count > 0)
                            {
                                menuItem.Items.Add(new Separator());
                            }

                            foreach (var s in textSnippets.Where(s => s.IsBuiltIn))
                            {
                                menuItem.Items.Add(new MenuItem { Header = s.Name, Command = GetInsertTextSnippetMenuCommand(textbox), CommandParameter = s });
                            }

                            // This separator sets off the "More" entry below; when there are no
                            // built-ins, "More" follows the user snippets directly.
                            if (tooManyAvailableTextSnippets)
                            {
                                menuItem.Items.Add(new Separator());
                            }
                        }

                        if (tooManyAvailableTextSnippets)
                        {
                            // No CommandParameter is set, so InsertTextSnippet_Executed receives a
                            // non-snippet parameter and opens the selection dialog instead of
                            // inserting.
                            menuItem.Items.Add(new MenuItem { Header = LocalizationManager.Instance.LocalizeString("TextBoxWithSnippetMenu_More"), Command = GetInsertTextSnippetMenuCommand(textbox) });
                        }
                    }
                }
            }

            textbox.ContextMenu = contextMenu;

            SetIsContextMenuValid(textbox, true);
        }
        catch { }
    }

    private static void ExecuteTextSnippetsChangedCommand(TextBoxBase textBox)
    {
        if (textBox.GetValue(TextSnippetsChangedCommandProperty) is RoutedCommand command)
        {
            if (command.CanExecute(null, textBox))
            {
                command.Execute(null, textBox);
            }
        }
    }

    /// <summary>
    /// The explicit ContextStereoTypeId wins over the bound default; null when neither is set.
    /// </summary>
    public static EntityId GetStereoTypeId(DependencyObject dependencyObject)
    {
        // Resolve the current context element id.
        if (dependencyObject.GetValue(ContextStereoTypeIdProperty) is EntityId stereotypeId)
        {
            return stereotypeId;
        }
        if (dependencyObject.GetValue(DefaultContextStereoTypeIdProperty) is EntityId defaultStereotypeId)
        {
            return defaultStereotypeId;
        }
        return null;
    }

    /// <summary>
    /// Same order as for the stereotype: explicit ContextEntityId first, then the default; null
    /// when neither is set.
    /// </summary>
    public static EntityId GetStereoTypeContextEntityId(DependencyObject dependencyObject)
    {
        // Resolve the current context entity id.
        if (dependencyObject.GetValue(ContextEntityIdProperty) is EntityId contextEntityId)
        {
            return contextEntityId;
        }
        if (dependencyObject.GetValue(DefaultContextEntityIdProperty) is EntityId defaultContextEntityId)
        {
            return defaultContextEntityId;
        }
        return null;
    }

    /// <summary>
    /// An attached list bypasses the service completely. Without one, both ids must be resolved,
    /// otherwise an empty list is returned, so callers never get null.
    /// </summary>
    public static List<TextSnippetViewModel> GetTextSnippets(DependencyObject dependencyObject)
    {
        if (dependencyObject.GetValue(AvailableTextSnippetsProperty) is List<TextSnippetViewModel> list)
        {
            return list;
        }

        var stereotype = GetStereoTypeId(dependencyObject);
        var contextEntity = GetStereoTypeContextEntityId(dependencyObject);
        if (contextEntity != null && stereotype != null)
        {
            return TextSnippetService.GetTextSnippets(contextEntity, stereotype);
        }
        return new List<TextSnippetViewModel>();
    }


    /// <summary>
    /// Rebuilds the default id bindings from ContextElement, or from the DataContext when
    /// ContextElement is not a ViewModel. The old bindings are cleared first so that a stale source
    /// never stays bound.
    /// </summary>
    private static void SetDefaultContextBinding(TextBoxBase textBox)
    {
        try
        {
            // Clear Bindings
            BindingOperations.ClearBinding(textBox, DefaultContextStereoTypeIdProperty);
            BindingOperations.ClearBinding(textBox, DefaultContextEntityIdProperty);
            textBox.ClearValue(DefaultContextStereoTypeIdProperty);
            textBox.ClearValue(DefaultContextEntityIdProperty);

            var contextViewModel = textBox.GetValue(ContextElementProperty) as ViewModel ?? textBox.DataContext as ViewModel;
            // Deleted or uninstantiated view models leave the defaults cleared, so no snippets are
            // offered for them.
            if (contextViewModel == null || contextViewModel.ViewModelState is ViewModelState.Deleted or ViewModelState.UnInitialized)
            {
                return;
            }

            // The ElementViewModel/ElementStateViewModel are owning a EntityId which could be used to resolve the default context entityId.
            var elementViewModel = FindElementViewModel(contextViewModel);
            if (elementViewModel != null)
            {
                Binding bindingStereo = new()
                {
                    Source = elementViewModel,
                    Path = new PropertyPath("StereoTypeId"),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                BindingOperations.SetBinding(textBox, DefaultContextStereoTypeIdProperty, bindingStereo);
                Binding bindingEntity = new()
                {
                    Source = elementViewModel,
                    Path = new PropertyPath(elementViewModel.EntityId != null ? "EntityId" : "OwnerEntityId"),
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
                BindingOperations.SetBinding(textBox, DefaultContextEntityIdProperty, bindingEntity);
            }
            else if (contextViewModel.EntityId != null && !string.IsNullOrWhiteSpace(contextViewModel.EntityId.StereoTypeId))
            {
                textBox.SetValue(DefaultContextStereoTypeIdProperty, new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType", contextViewModel.EntityId.StereoTypeId));
                textBox.SetValue(DefaultContextEntityIdProperty, contextViewModel.EntityId);
            }
            else if (contextViewModel.OwnerEntityId != null)
            {
                textBox.SetValue(DefaultContextEntityIdProperty, contextViewModel.OwnerEntityId);
            }
        }
        catch { }
    }

    /// <summary>
    /// Searches the children first and then walks up through the parents. If more than one matching
    /// child is found at a level, the result is null and the search stops there instead of
    /// guessing.
    /// </summary>
    private static ViewModel FindElementViewModel(ViewModel contextViewModel)
    {
        // Matching is done by full type name, so subclasses of these view models do not match.
        var elementVMs = contextViewModel.GetChildren<ViewModel>().Where(v => v.GetType().FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementStateViewModel" || v.GetType().FullName == "Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ElementViewModel");
        if (elementVMs.Any())
        {
            return elementVMs.Count() == 1 ? elementVMs.First() : null;
        }

        if (contextViewModel.ParentViewModel != null)
        {
            return FindElementViewModel(contextViewModel.ParentViewModel);
        }

        return null;
    }

    /// <summary>
    /// Returns true if the IsActive attached property is true.
    /// </summary>
    /// <param name="textBox">The text box.</param>
    /// <returns>True if the IsActive attached property is true.</returns>
    private static bool IsValidTextBoxForTextSnippets(TextBoxBase textBox)
    {
        var isActiveObject = textBox.GetValue(IsActiveProperty);
        if (isActiveObject is not bool || !(bool)isActiveObject)
        {
            return false;
        }

        // Text boxes with numeric or regex input filters get no snippet submenu, since inserted
        // text could break their format.
        var behaviors = Interaction.GetBehaviors(textBox);

        // skip numeric text box
        return behaviors == null || !behaviors.Any(b => b is DraggableNumericTextBoxBehavior || b is RegExFilterTextBoxbehavior);
    }

    /// <summary>
    /// Gets the routed command for the insert text snippet menu item.
    /// </summary>
    /// <param name="textBox">The text box.</param>
    /// <returns>The routed command.</returns>
    private static RoutedCommand GetInsertTextSnippetMenuCommand(TextBoxBase textBox)
    {
        // A per-box command overrides the class-wide one, and the class-level binding in the
        // static constructor handles only the default.
        if (textBox.GetValue(InsertTextSnippetCommandProperty) is RoutedCommand value)
        {
            return value;
        }

        return InsertTextSnippetCommand;
    }
}
