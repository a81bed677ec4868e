/*
 * A user control that holds the settings of a relation between two ends as dependency properties,
 * so a host view can bind values in and the control's markup, built by InitializeComponent, can
 * bind to them. Most settings come as a pair, one for the first end and one for the second,
 * alongside relation-wide values such as LinkKind, IsComposition and HideRelationProperties. No
 * property registers a change callback, coercion or validation, so the class stores values without
 * reacting to them. None of them asks for two-way binding by default, so a binding that must write
 * a value back needs Mode=TwoWay.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Resources.Controls
{
    /// <summary>
    /// Interaction logic for RelationPropertiesControl.xaml
    /// </summary>
    public partial class RelationPropertiesControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is the type's own default: false for the
        /// bool properties and null for the string and object ones.
        /// </summary>
        public static readonly DependencyProperty HideRelationPropertiesProperty = DependencyProperty.Register("HideRelationProperties", typeof (bool), typeof (RelationPropertiesControl));
        /// <summary>
        /// With no metadata, LinkKind starts at the enum's zero value until something sets it.
        /// </summary>
        public static readonly DependencyProperty LinkKindProperty = DependencyProperty.Register("LinkKind", typeof (LinkKind), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndNameProperty = DependencyProperty.Register("FirstEndName", typeof (string), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndNameProperty = DependencyProperty.Register("SecondEndName", typeof (string), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndIsOrderedProperty = DependencyProperty.Register("FirstEndIsOrdered", typeof (bool), typeof (RelationPropertiesControl));
        /// <summary>
        /// The field name spells "is" in lower case, but the property is registered as
        /// "SecondEndIsOrdered"; bindings and styles find it by that registered name, while code
        /// must use this field.
        /// </summary>
        public static readonly DependencyProperty SecondEndisOrderedProperty = DependencyProperty.Register("SecondEndIsOrdered", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndIsUniqueProperty = DependencyProperty.Register("FirstEndIsUnique", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndIsUniqueProperty = DependencyProperty.Register("SecondEndIsUnique", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndIsAttributeProperty = DependencyProperty.Register("FirstEndIsAttribute", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndIsAttributeProperty = DependencyProperty.Register("SecondEndIsAttribute", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndHasPropertiesProperty = DependencyProperty.Register("FirstEndHasProperties", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndHasPropertiesProperty = DependencyProperty.Register("SecondEndHasProperties", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndIsNavigableProperty = DependencyProperty.Register("FirstEndIsNavigable", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndIsNavigableProperty = DependencyProperty.Register("SecondEndIsNavigable", typeof (bool), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndIsStandardProperty = DependencyProperty.Register("FirstEndIsStandard", typeof (bool), typeof (RelationPropertiesControl));
        /// <summary>
        /// Registered as "SecondEndIsStandard", which matches the CLR property SecondEndIsStandard
        /// even though the field name leaves out "End".
        /// </summary>
        public static readonly DependencyProperty SecondIsStandardProperty = DependencyProperty.Register("SecondEndIsStandard", typeof (bool), typeof (RelationPropertiesControl));
        /// <summary>
        /// Typed as object so that either end can hold a value of any type; the getter below
        /// returns it without a cast.
        /// </summary>
        public static readonly DependencyProperty FirstEndProperty = DependencyProperty.Register("FirstEnd", typeof (object), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndProperty = DependencyProperty.Register("SecondEnd", typeof (object), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndRoleNameProperty = DependencyProperty.Register("FirstEndRoleName", typeof (string), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndRoleNameProperty = DependencyProperty.Register("SecondEndRoleName", typeof (string), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndCardinalityProperty = DependencyProperty.Register("FirstEndCardinality", typeof (string), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndCardinalityProperty = DependencyProperty.Register("SecondEndCardinality", typeof (string), typeof (RelationPropertiesControl));
        /// <summary>
        /// The four EntityId properties have no metadata, so each one starts at EntityId's default
        /// until it is set.
        /// </summary>
        public static readonly DependencyProperty FirstEndAttributeIdProperty = DependencyProperty.Register("FirstEndAttributeId", typeof (EntityId), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty SecondEndAttributeIdProperty = DependencyProperty.Register("SecondEndAttributeId", typeof (EntityId), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty FirstEndPropertyIdProperty = DependencyProperty.Register("FirstEndPropertyId", typeof (EntityId), typeof (RelationPropertiesControl));
        /// <summary>
        /// Registered as "SecondEndPropertyId", the name that bindings and the SecondEndPropertyId
        /// wrapper go by; the field name uses "Class" instead.
        /// </summary>
        public static readonly DependencyProperty SecondClassPropertyIdProperty = DependencyProperty.Register("SecondEndPropertyId", typeof (EntityId), typeof (RelationPropertiesControl));
        public static readonly DependencyProperty IsCompositionProperty = DependencyProperty.Register("IsComposition", typeof (bool), typeof (RelationPropertiesControl));
        /// <summary>
        /// This is the only registration here with explicit metadata, and it still defaults to
        /// false, like the other bool properties.
        /// </summary>
        public static readonly DependencyProperty HasCompositionSelectorProperty = DependencyProperty.Register("HasCompositionSelector", typeof (bool), typeof (RelationPropertiesControl), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue; WPF bindings and XAML set the
        /// dependency property directly and bypass these wrappers, so logic added here would not
        /// run for bound values.
        /// </summary>
        public bool HideRelationProperties
        {
            // The bool cast holds even when nothing has been set, because the unset value is false
            // rather than null.
            get { return (bool) GetValue(HideRelationPropertiesProperty); }
            set { SetValue(HideRelationPropertiesProperty, value); }
        }

        /// <summary>
        /// The cast to LinkKind holds because the property is registered with that type, and
        /// SetValue refuses values of any other type.
        /// </summary>
        public LinkKind LinkKind
        {
            get { return (LinkKind) GetValue(LinkKindProperty); }
            set { SetValue(LinkKindProperty, value); }
        }

        public string FirstEndName
        {
            get { return (string) GetValue(FirstEndNameProperty); }
            set { SetValue(FirstEndNameProperty, value); }
        }

        public string SecondEndName
        {
            get { return (string) GetValue(SecondEndNameProperty); }
            set { SetValue(SecondEndNameProperty, value); }
        }

        /// <summary>
        /// The ordered, unique, attribute, has-properties, navigable and standard flags each come
        /// as a first-end and second-end pair with identical handling.
        /// </summary>
        public bool FirstEndIsOrdered
        {
            get { return (bool) GetValue(FirstEndIsOrderedProperty); }
            set { SetValue(FirstEndIsOrderedProperty, value); }
        }

        public bool SecondEndIsOrdered
        {
            get { return (bool) GetValue(SecondEndisOrderedProperty); }
            set { SetValue(SecondEndisOrderedProperty, value); }
        }

        public bool FirstEndIsUnique
        {
            get { return (bool) GetValue(FirstEndIsUniqueProperty); }
            set { SetValue(FirstEndIsUniqueProperty, value); }
        }

        public bool SecondEndIsUnique
        {
            get { return (bool) GetValue(SecondEndIsUniqueProperty); }
            set { SetValue(SecondEndIsUniqueProperty, value); }
        }

        public bool FirstEndIsAttribute
        {
            get { return (bool) GetValue(FirstEndIsAttributeProperty); }
            set { SetValue(FirstEndIsAttributeProperty, value); }
        }

        public bool SecondEndIsAttribute
        {
            get { return (bool) GetValue(SecondEndIsAttributeProperty); }
            set { SetValue(SecondEndIsAttributeProperty, value); }
        }

        public bool FirstEndHasProperties
        {
            get { return (bool) GetValue(FirstEndHasPropertiesProperty); }
            set { SetValue(FirstEndHasPropertiesProperty, value); }
        }

        public bool SecondEndHasProperties
        {
            get { return (bool) GetValue(SecondEndHasPropertiesProperty); }
            set { SetValue(SecondEndHasPropertiesProperty, value); }
        }

        public bool FirstEndIsNavigable
        {
            get { return (bool) GetValue(FirstEndIsNavigableProperty); }
            set { SetValue(FirstEndIsNavigableProperty, value); }
        }

        public bool SecondEndIsNavigable
        {
            get { return (bool) GetValue(SecondEndIsNavigableProperty); }
            set { SetValue(SecondEndIsNavigableProperty, value); }
        }

        public bool FirstEndIsStandard
        {
            get { return (bool) GetValue(FirstEndIsStandardProperty); }
            set { SetValue(FirstEndIsStandardProperty, value); }
        }

        /// <summary>
        /// Goes through SecondIsStandardProperty, whose registered name matches this wrapper, so
        /// bindings and code refer to the same value.
        /// </summary>
        public bool SecondEndIsStandard
        {
            get { return (bool) GetValue(SecondIsStandardProperty); }
            set { SetValue(SecondIsStandardProperty, value); }
        }
    
        /// <summary>
        /// Returns the raw stored object; callers must cast it to whatever type the host supplied,
        /// and it is null until set.
        /// </summary>
        public object FirstEnd
        {
            get { return GetValue(FirstEndProperty); }
            set { SetValue(FirstEndProperty, value); }
        }

        public object SecondEnd
        {
            get { return GetValue(SecondEndProperty); }
            set { SetValue(SecondEndProperty, value); }
        }

        /// <summary>
        /// Role names and cardinalities are plain strings; nothing here checks their format or
        /// range, so any text, including null, is stored.
        /// </summary>
        public string FirstEndRoleName
        {
            get { return (string) GetValue(FirstEndRoleNameProperty); }
            set { SetValue(FirstEndRoleNameProperty, value); }
        }

        public string SecondEndRoleName
        {
            get { return (string) GetValue(SecondEndRoleNameProperty); }
            set { SetValue(SecondEndRoleNameProperty, value); }
        }

        public string FirstEndCardinality
        {
            get { return (string) GetValue(FirstEndCardinalityProperty); }
            set { SetValue(FirstEndCardinalityProperty, value); }
        }

        public string SecondEndCardinality
        {
            get { return (string) GetValue(SecondEndCardinalityProperty); }
            set { SetValue(SecondEndCardinalityProperty, value); }
        }

        public EntityId FirstEndAttributeId
        {
            get { return (EntityId) GetValue(FirstEndAttributeIdProperty); }
            set { SetValue(FirstEndAttributeIdProperty, value); }
        }

        public EntityId SecondEndAttributeId
        {
            get { return (EntityId) GetValue(SecondEndAttributeIdProperty); }
            set { SetValue(SecondEndAttributeIdProperty, value); }
        }

        public EntityId FirstEndPropertyId
        {
            get { return (EntityId) GetValue(FirstEndPropertyIdProperty); }
            set { SetValue(FirstEndPropertyIdProperty, value); }
        }

        /// <summary>
        /// Backed by SecondClassPropertyIdProperty, so code that sets this value through the field
        /// must use that field name.
        /// </summary>
        public EntityId SecondEndPropertyId
        {
            get { return (EntityId) GetValue(SecondClassPropertyIdProperty); }
            set { SetValue(SecondClassPropertyIdProperty, value); }
        }

        /// <summary>
        /// A relation-wide flag with no per-end twin.
        /// </summary>
        public bool IsComposition
        {
            get { return (bool) GetValue(IsCompositionProperty); }
            set { SetValue(IsCompositionProperty, value); }
        }

        public bool HasCompositionSelector
        {
            get => (bool) GetValue(HasCompositionSelectorProperty); set => SetValue(HasCompositionSelectorProperty, value);
        }

        /// <summary>
        /// InitializeComponent builds the control's content from its markup; the constructor does
        /// no other setup.
        /// </summary>
        public RelationPropertiesControl()
        {
            InitializeComponent();
        }
    }
}
