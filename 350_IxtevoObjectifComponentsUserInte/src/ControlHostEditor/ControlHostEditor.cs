using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Infragistics;
using Infragistics.Windows.Editors; // namespace for Ultimate UI for WPF Editors assembly

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.ControlHostEditor
{
    /// <summary>
    /// Value editor that shows arbitrary templated content, so a grid cell can host a custom
    /// control. Both template parts are optional and are looked up by name as FrameworkElement.
    /// </summary>
    [TemplatePart(Name = "PART_FocusBefore", Type = typeof(FrameworkElement))]
    [TemplatePart(Name = "PART_FocusAfter", Type = typeof(FrameworkElement))]
    public class ControlHostEditor : ValueEditor
    {
        /// <summary>
        /// Optional template parts placed before and after the hosted content. Tab handling
        /// compares the focused element against them.
        /// </summary>
        private FrameworkElement _focusBefore = null;
        private FrameworkElement _focusAfter = null;
        /// <summary>
        /// The focus site that currently has our handlers attached. It is kept so the handlers can
        /// be detached when FocusSite changes.
        /// </summary>
        private IInputElement _focusSite = null;

        /// <summary>
        /// Each read-only key is registered before its public DependencyProperty is taken from it.
        /// The public fields are only valid after this constructor has run.
        /// </summary>
        static ControlHostEditor()
        {
            #region Register Dependency Properties

            // Read-only flag. Only the RenderDataTemplate change callback can set it, through the
            // private key.
            HasRenderDataTemplatePropertyKey = DependencyProperty.RegisterReadOnly("HasRenderDataTemplate", typeof(bool), typeof(ControlHostEditor), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
            HasRenderDataTemplateProperty = HasRenderDataTemplatePropertyKey.DependencyProperty;

            RenderDataTemplateProperty = DependencyProperty.Register("RenderDataTemplate", typeof(DataTemplate), typeof(ControlHostEditor),
                new FrameworkPropertyMetadata(null, OnRenderDataTemplateChanged));

            HasEditDataTemplatePropertyKey = DependencyProperty.RegisterReadOnly("HasEditDataTemplate", typeof(bool), typeof(ControlHostEditor), new FrameworkPropertyMetadata(KnownBoxes.FalseBox));
            HasEditDataTemplateProperty = HasEditDataTemplatePropertyKey.DependencyProperty;

            EditDataTemplateProperty = DependencyProperty.Register("EditDataTemplate", typeof(DataTemplate), typeof(ControlHostEditor),
                new FrameworkPropertyMetadata(null, OnEditDataTemplateChanged));

            // register the attached readonly EditorProperty property that can be used to get an
            // reference to the Editor which the specified object is hosted within.
            EditorPropertyKey = DependencyProperty.RegisterAttachedReadOnly("Editor", typeof(ControlHostEditor), typeof(ControlHostEditor),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.OverridesInheritanceBehavior));
            EditorProperty = ControlHostEditor.EditorPropertyKey.DependencyProperty;

            #endregion // Register Attached Dependency Properties

            #region Override Metadata

            // The editor looks for its default style keyed on its own type.
            ControlHostEditor.DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlHostEditor), new FrameworkPropertyMetadata(typeof(ControlHostEditor)));

            // Stretch alignment makes the hosted content fill the cell rather than sizing to its
            // content.
            Control.HorizontalContentAlignmentProperty.OverrideMetadata(typeof(ControlHostEditor), new FrameworkPropertyMetadata(KnownBoxes.HorizontalAlignmentStretchBox));
            Control.VerticalContentAlignmentProperty.OverrideMetadata(typeof(ControlHostEditor), new FrameworkPropertyMetadata(KnownBoxes.VerticalAlignmentStretchBox));
            // ValueType object matches CanEditType and CanRenderType accepting every type.
            ValueEditor.ValueTypeProperty.OverrideMetadata(typeof(ControlHostEditor), new FrameworkPropertyMetadata(typeof(object)));

            #endregion // Override Metadata
        }

        /// <summary>
        /// The attached Editor value is set on the editor itself. Because the property inherits,
        /// every descendant resolves it to this editor through GetEditor.
        /// </summary>
        public ControlHostEditor()
            : base()
        {
            // initialize the EditorProperty to reference this site
            this.SetValue(EditorPropertyKey, this);
        }

        #region Base class overrides

        #region CanEditType

        /// <summary>
        /// Returns a boolean indicating if the editor supports editing the specified type.
        /// </summary>
        /// <param name="type">A <see cref="System.Type"/> used to validate if the editor can be used to edit a value of that type.</param>
        /// <returns>
        /// True if the editor can be used to edit values of the specified type; otherwise, false.
        /// </returns>
        public override bool CanEditType(Type type)
        {
            // Every type is accepted. How the value is shown is left to the data templates.
            return true;
        }
        #endregion //CanEditType

        #region CanRenderType
        /// <summary>
        /// Returns a boolean indicating if the editor supports rendering the specified type.
        /// </summary>
        /// <param name="type">A <see cref="System.Type"/> used to validate if the editor can be used to render a value of that type.</param>
        /// <returns>
        /// True if the editor can be used to render values of the specified type; otherwise, false.
        /// </returns>
        public override bool CanRenderType(Type type)
        {
            return true;
        }
        #endregion //CanRenderType

        #region OnApplyTemplate

        /// <summary>
        /// Called when the template is re-applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The base call must come first so that GetTemplateChild can find the parts of the
            // newly applied template.
            base.OnApplyTemplate();

            // We always want to have a reference to the focus site but we only want 
            // to fake the focus when in embedded mode.
            //
            this._focusBefore = this.GetTemplateChild("PART_FocusBefore") as FrameworkElement;
            this._focusAfter = this.GetTemplateChild("PART_FocusAfter") as FrameworkElement;

            // Outside a grid the placeholders are collapsed. A collapsed element takes no layout
            // space and cannot receive focus, so Tab skips it.
            if (this.IsEmbedded == false)
            {
                if (null != this._focusBefore)
                    this._focusBefore.Visibility = Visibility.Collapsed;

                if (null != this._focusAfter)
                    this._focusAfter.Visibility = Visibility.Collapsed;
            }
        }

        #endregion //OnApplyTemplate

        #region OnFocusSiteChanged
        /// <summary>
        /// Invoked when the FocusSite property has changed.
        /// </summary>
        protected override void OnFocusSiteChanged()
        {
            base.OnFocusSiteChanged();

            // Detach from the old site before replacing it. Otherwise the old element keeps
            // calling into this editor, and re-attaching to the same element would subscribe the
            // handlers twice.
            if (null != this._focusSite)
            {
                this._focusSite.GotKeyboardFocus -= new KeyboardFocusChangedEventHandler(OnFocusSiteGotKeyboardFocus);
                this._focusSite.KeyUp -= new KeyEventHandler(OnFocusSiteKeyUp);
            }

            // If FocusSite is not an IInputElement, this becomes null and no handlers are
            // attached.
            this._focusSite = FocusSite;

            if (null != this._focusSite)
            {
                this._focusSite.GotKeyboardFocus += new KeyboardFocusChangedEventHandler(OnFocusSiteGotKeyboardFocus);
                this._focusSite.KeyUp += new KeyEventHandler(OnFocusSiteKeyUp);
            }
        }

        private void OnFocusSiteKeyUp(object sender, KeyEventArgs e)
        {
            // Return, caught on key up, ends edit mode.
            if (e.Key == Key.Return)
                this.EndEditMode(true, false);
        }
        #endregion //OnFocusSiteChanged

        #region OnKeyDown

        /// <summary>
        /// Invoked when a key is being pressed (bubbling event strategy).
        /// </summary>
        /// <param name="e">Reports the event arguments for the routed event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            Key key = e.Key;

            // Only plain Tab and Shift+Tab are handled, and only when embedded. Any other modifier
            // combination goes straight back without calling base.
            if (
                key == Key.Tab &&
                this.IsEmbedded)
            {
                bool next;
                var modifiers = Keyboard.Modifiers;

                if (modifiers == ModifierKeys.None)
                {
                    next = true;
                }
                else if (modifiers == ModifierKeys.Shift)
                {
                    next = false;
                }
                else
                {
                    // process controlkey
                    return;
                }

                var focusedElement = Keyboard.FocusedElement;

                // Focus is moved from the element that actually has focus, so Tab walks through
                // the hosted controls one by one.
                if (ControlHostEditor.MoveFocus(focusedElement, next))
                {
                    // The key is handled only if focus really moved to a control inside. If focus
                    // stayed put, or landed on a placeholder, the Tab stays unhandled so the
                    // hosting grid can move to the next cell.
                    if (focusedElement != Keyboard.FocusedElement &&
                        Keyboard.FocusedElement != this._focusBefore &&
                        Keyboard.FocusedElement != this._focusAfter)
                        e.Handled = true;
                }
            }

            // Base runs even when the Tab was marked handled here.
            base.OnKeyDown(e);
        }
        #endregion //OnKeyDown

        #endregion // Base class overrides

        #region Public Methods

        #region Properties

        #region HasRenderDataTemplate

        /// <summary>
        /// Returns a boolean indicating if the RenderDataTemplate was set.
        /// </summary>
        [Description("Returns a boolean indicating if the RenderDataTemplate was set.")]
        [Category("Behavior")]
        [Bindable(true)]
        [ReadOnly(true)]
        public bool HasRenderDataTemplate
        {
            get
            {
                return (bool)this.GetValue(HasRenderDataTemplateProperty);
            }
        }

        /// <summary>
        /// Identifies the read-only <see cref="HasRenderDataTemplate"/> dependency property
        /// </summary>
        /// <remarks>
        /// <p class="body">This readonly dependency property sets an internal flag that indicates whether the <see cref="RenderDataTemplate"/> has been set.</p>
        /// </remarks>
        /// <seealso cref="HasRenderDataTemplate"/>
        /// <seealso cref="RenderDataTemplateProperty"/>
        /// <seealso cref="HasEditDataTemplateProperty"/>
        /// <seealso cref="EditDataTemplateProperty"/>
        public static readonly DependencyProperty HasRenderDataTemplateProperty;
        private static readonly DependencyPropertyKey HasRenderDataTemplatePropertyKey;

        #endregion // HasRenderDataTemplate

        #region RenderDataTemplate

        private static void OnRenderDataTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clearing with UnsetValue lets the flag fall back to its default of false instead of
            // storing a local false.
            d.SetValue(HasRenderDataTemplatePropertyKey, e.NewValue != null ? KnownBoxes.TrueBox : DependencyProperty.UnsetValue);
        }

        /// <summary>
        /// Returns or sets the template used to provide the template when in edit mode
        /// </summary>
        /// <seealso cref="HasRenderDataTemplate"/>
        /// <seealso cref="RenderDataTemplateProperty"/>
        /// <seealso cref="HasEditDataTemplateProperty"/>
        /// <seealso cref="EditDataTemplateProperty"/>
        [Description("Returns or sets the template used to provide the template when in edit mode")]
        [Category("Behavior")]
        [Bindable(true)]
        public DataTemplate RenderDataTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(RenderDataTemplateProperty);
            }
            set
            {
                this.SetValue(RenderDataTemplateProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="RenderDataTemplate"/> dependency property
        /// </summary>
        /// <seealso cref="HasRenderDataTemplate"/>
        /// <seealso cref="RenderDataTemplateProperty"/>
        /// <seealso cref="HasEditDataTemplateProperty"/>
        /// <seealso cref="EditDataTemplateProperty"/>
        public static readonly DependencyProperty RenderDataTemplateProperty;

        #endregion // RenderDataTemplate

        #region HasEditDataTemplate

        /// <summary>
        /// Returns a boolean indicating if the EditDataTemplate was set.
        /// </summary>
        [Description("Returns a boolean indicating if the EditDataTemplate was set.")]
        [Category("Behavior")]
        [Bindable(true)]
        [ReadOnly(true)]
        public bool HasEditDataTemplate
        {
            get
            {
                return (bool)this.GetValue(HasEditDataTemplateProperty);
            }
        }

        /// <summary>
        /// Identifies the read-only <see cref="HasEditDataTemplate"/> dependency property
        /// </summary>
        /// <remarks>
        /// <p class="body">This readonly dependency property sets an internal flag that indicates whether the <see cref="EditDataTemplate"/> has been set.</p>
        /// </remarks>
        /// <seealso cref="HasEditDataTemplate"/>
        /// <seealso cref="EditDataTemplateProperty"/>
        /// <seealso cref="HasRenderDataTemplateProperty"/>
        /// <seealso cref="RenderDataTemplateProperty"/>
        public static readonly DependencyProperty HasEditDataTemplateProperty;
        private static readonly DependencyPropertyKey HasEditDataTemplatePropertyKey;


        #endregion // HasEditDataTemplate

        #region EditDataTemplate

        private static void OnEditDataTemplateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same pattern as the render flag: cleared to the default false when the template is
            // removed.
            d.SetValue(HasEditDataTemplatePropertyKey, e.NewValue != null ? KnownBoxes.TrueBox : DependencyProperty.UnsetValue);
        }

        /// <summary>
        /// Returns or sets the template used to provide the template when in edit mode
        /// </summary>
        /// <seealso cref="HasEditDataTemplate"/>
        /// <seealso cref="EditDataTemplateProperty"/>
        /// <seealso cref="HasRenderDataTemplateProperty"/>
        /// <seealso cref="RenderDataTemplateProperty"/>
        [Description("Returns or sets the template used to provide the template when in edit mode")]
        [Category("Behavior")]
        [Bindable(true)]
        public DataTemplate EditDataTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(EditDataTemplateProperty);
            }
            set
            {
                this.SetValue(EditDataTemplateProperty, value);
            }
        }

        /// <summary>
        /// Identifies the <see cref="EditDataTemplate"/> dependency property
        /// </summary>
        /// <seealso cref="HasEditDataTemplate"/>
        /// <seealso cref="EditDataTemplateProperty"/>
        /// <seealso cref="HasRenderDataTemplateProperty"/>
        /// <seealso cref="RenderDataTemplateProperty"/>
        public static readonly DependencyProperty EditDataTemplateProperty;

        #endregion // EditDataTemplate

        #endregion // Properties

        #region Methods

        #region GetEditor

        /// <summary>
        /// Returns the ControlHostEditor for the specified object
        /// </summary>
        /// <param name="d">The <see cref="DependencyObject"/> whose <see cref="ControlHostEditor"/> is being requested.</param>
        /// <remarks>
        /// <p class="body">This is an attached readonly property that allows a child element to get the containing editor object.</p>
        /// </remarks>
        public static ControlHostEditor GetEditor(DependencyObject d)
        {
            // Returns null for an element that is not inside a ControlHostEditor.
            return (ControlHostEditor)d.GetValue(EditorProperty);
        }

        /// <summary>
        /// Identifies the read-only <see cref="EditorProperty"/> attached dependency property.
        /// </summary>
        /// <remarks>
        /// <p class="body">This dependency property may be obtained using the <see cref="GetEditor"/> method.</p>
        /// </remarks>
        private static readonly DependencyPropertyKey EditorPropertyKey;

        /// <summary>
        /// Identifies the read-only <see cref="EditorProperty"/> attached dependency property.
        /// </summary>
        public static readonly DependencyProperty EditorProperty;

        #endregion // GetEditor

        #endregion // Methods

        #endregion // Public Methods

        #region Private Methods

        #region MoveFocus

        private static bool MoveFocus(IInputElement src, bool next)
        {
            return ControlHostEditor.MoveFocus(src, next ? FocusNavigationDirection.Next : FocusNavigationDirection.Previous);
        }
        /// <summary>
        /// MoveFocus exists only on FrameworkElement and FrameworkContentElement. Any other input
        /// element, or null, gives false.
        /// </summary>
        private static bool MoveFocus(IInputElement src, FocusNavigationDirection direction)
        {
            FrameworkElement fe = src as FrameworkElement;
            TraversalRequest tr = new TraversalRequest(direction);

            if (null != fe)
                return fe.MoveFocus(tr);

            FrameworkContentElement fce = src as FrameworkContentElement;

            return null != fce && fce.MoveFocus(tr);
        }
        #endregion //MoveFocus

        #region OnFocusSiteGotKeyboardFocus
        /// <summary>
        /// When focus lands on the focus site itself, it is passed on into the hosted content.
        /// Shift+Tab goes to the last control and anything else goes to the first, so backward
        /// tabbing enters at the end.
        /// </summary>
        private void OnFocusSiteGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (e.NewFocus == this._focusSite)
            {
                // The direction is inferred from the keyboard state at the moment focus arrives.
                // Focus set by mouse or code counts as forward.
                FocusNavigationDirection direction = Keyboard.IsKeyDown(Key.Tab) && Keyboard.Modifiers == ModifierKeys.Shift
                    ? FocusNavigationDirection.Last
                    : FocusNavigationDirection.First;

                ControlHostEditor.MoveFocus(this._focusSite, direction);
            }
        }
        #endregion //OnFocusSiteGotKeyboardFocus

        #endregion // Private Methods
    }
}
