using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// Implementation of flowchart diagram control according to requirements of the diagram related state machines
    /// </summary>
    /// <remarks>
    /// The ObjectifClient used to create diagrams with plenty of different buttons. State machines were attached to every button.
    /// If there would be a need to disable state machines regarding the situation when the user is using the workflow step (being read only),
    /// or is carying out the revision with visible state machines, diagram control was used. It is just a simple logical class to change different buttons.  
    /// </remarks>
    public class DiagramControl : ContentControl
    {
        /// <summary>
        /// Gets or sets if diagram is revision mode.
        /// </summary>
        public bool IsRevision
        {
            get
            {
                // The value is read straight from the dependency property. Content is chosen only
                // in OnApplyTemplate, so changing this later does not swap the buttons.
                return (bool)this.GetValue(IsRevisionProperty);
            }
            set
            {
                this.SetValue(IsRevisionProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if diagram is read only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (bool)this.GetValue(IsReadOnlyProperty);
            }
            set
            {
                this.SetValue(IsReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the collection of the default diagram buttons.
        /// </summary>
        public object DefaultStateMachineCollection
        {
            get { return this.GetValue(DefaultStateMachineCollectionProperty); }
            set { this.SetValue(DefaultStateMachineCollectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection of read only diagram buttons.
        /// </summary>
        public object ReadOnlyStateMachineCollection
        {
            get { return this.GetValue(ReadOnlyStateMachineCollectionProperty); }
            set { this.SetValue(ReadOnlyStateMachineCollectionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection of the revision diagram buttons.
        /// </summary>
        public object RevisionStateMachineCollection
        {
            get { return this.GetValue(RevisionStateMachineCollectionProperty); }
            set { this.SetValue(RevisionStateMachineCollectionProperty, value); }
        }

        /// <summary>
        /// Runs on template application only. Changing the mode properties or collections
        /// afterwards leaves the current Content in place.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Revision buttons win only when they form a non-empty ArrayList. Otherwise revision
            // mode falls back to the read-only or default set.
            if ((bool)this.GetValue(IsRevisionProperty) &&
                this.GetValue(RevisionStateMachineCollectionProperty) is ArrayList &&
                ((ArrayList)this.GetValue(RevisionStateMachineCollectionProperty)).Count > 0)
            {
                // Revision takes precedence over read-only when both flags are set.
                this.Content = this.GetValue(RevisionStateMachineCollectionProperty);
            }
            else if ((bool)this.GetValue(IsReadOnlyProperty))
            {
                // In read-only mode the read-only collection is used even if it is null, which
                // leaves the control empty.
                this.Content = this.GetValue(ReadOnlyStateMachineCollectionProperty);
            }
            else
            {
                this.Content = this.GetValue(DefaultStateMachineCollectionProperty);
            }
        }

        /// <summary>
        /// Identifies the <see cref="IsRevision"/> dependency property.
        /// </summary>
        /// <returns>
        /// The identifier for the <see cref="IsRevision"/> dependency property.
        /// </returns>////

        public static readonly DependencyProperty IsRevisionProperty =
            DependencyProperty.Register("IsRevision",
                                        typeof(bool),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="IsReadOnly"/> dependency property.
        /// </summary>
        /// <returns>
        /// The identifier for the <see cref="IsReadOnly"/> dependency property.
        /// </returns>////

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly",
                                        typeof(bool),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(false));

        /// <summary>
        /// Identifies the <see cref="DefaultStateMachineCollection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultStateMachineCollectionProperty =
            DependencyProperty.Register("DefaultStateMachineCollection",
                                        typeof(object),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="ReadOnlyStateMachineCollection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyStateMachineCollectionProperty =
            DependencyProperty.Register("ReadOnlyStateMachineCollection",
                                        typeof(object),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(null));

        /// <summary>
        /// Identifies the <see cref="RevisionStateMachineCollection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RevisionStateMachineCollectionProperty =
            DependencyProperty.Register("RevisionStateMachineCollection",
                                        typeof(object),
                                        typeof(DiagramControl),
                                        new PropertyMetadata(null));
    }
}
