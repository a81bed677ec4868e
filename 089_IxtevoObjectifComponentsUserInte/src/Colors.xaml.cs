/*
 * Publishes WPF resource keys for a palette of named colors, so XAML and code can refer to shared
 * color resources through typed keys instead of strings. Every static property getter builds a
 * fresh ComponentResourceKey that pairs typeof(Colors) with the ColorKeys member of the same name;
 * nothing is cached and no state is shared between calls. Lookups still work because
 * ComponentResourceKey compares by value: a key from a getter matches a resource dictionary entry
 * declared with the same type and the same enum member. The actual color values live in the
 * dictionary entries that carry those keys; this class only supplies the keys.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    /// <summary>
    /// Callers that also import System.Windows.Media have to qualify this name, because that
    /// namespace has its own Colors class of predefined Color values. Inside this class
    /// typeof(Colors) always means this type, so every key names this assembly. When a lookup finds
    /// nothing in element or application resources, WPF uses the key's assembly to search that
    /// assembly's theme resources.
    /// </summary>
    public class Colors
    {
        #region Public Properties

        /// <summary>
        /// Key for ColorKeys.WhiteColor, enum value 0. Each call returns a new instance, so two
        /// results of Colors.WhiteColor are different objects and a reference comparison between
        /// them is false. Equals returns true because both TypeInTargetAssembly and ResourceId
        /// match, and resource dictionaries use that value equality. XAML reaches the key through
        /// x:Static inside a StaticResource or DynamicResource extension.
        /// </summary>
        public static ComponentResourceKey WhiteColor
        {
            get
            {
                // The ResourceId is the boxed enum member, not its number. A key built by hand
                // with the integer 0 would not equal this one, because enum equality also checks
                // the type.
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.WhiteColor);
            }
        }

        /// <summary>
        /// LighterGrayOneColor (value 1) and LightGrayOneColor (value 2) are different enum members
        /// and so different keys. Swapping them in a getter still compiles and resolves, but it
        /// shows the other resource instead of failing.
        /// </summary>
        public static ComponentResourceKey LighterGrayOneColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LighterGrayOneColor);
            }
        }

        public static ComponentResourceKey LightGrayOneColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayOneColor);
            }
        }

        /// <summary>
        /// The light gray steps map to enum values 3, 4 and 5 in turn. Each getter must name the
        /// member that matches its own property. A copy-paste mismatch compiles and resolves to a
        /// valid but different resource, so mistakes here only show up on screen.
        /// </summary>
        public static ComponentResourceKey LightGrayTwoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayTwoColor);
            }
        }

        public static ComponentResourceKey LightGrayThreeColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayThreeColor);
            }
        }

        public static ComponentResourceKey LightGrayFourColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayFourColor);
            }
        }


        /// <summary>
        /// MediumGrayOneColor is enum value 6 and MediumGrayTwoColor is 7. The medium gray keys are
        /// built exactly like the light ones, and nothing in the key depends on where the property
        /// is declared.
        /// </summary>
        public static ComponentResourceKey MediumGrayOneColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayOneColor);
            }
        }

        public static ComponentResourceKey MediumGrayTwoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayTwoColor);
            }
        }

        /// <summary>
        /// Keyed with ColorKeys.MediumGrayTwoAlpha50Color, value 8. The property and the enum
        /// member use the same spelling, which is how a reader pairs a getter with its dictionary
        /// entry.
        /// </summary>
        public static ComponentResourceKey MediumGrayTwoAlpha50Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayTwoAlpha50Color);
            }
        }

        /// <summary>
        /// MediumGrayThreeColor is value 10 and MediumGrayFourColor is value 11; the enum member at
        /// 9 does not take part in either key.
        /// </summary>
        public static ComponentResourceKey MediumGrayThreeColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayThreeColor);
            }
        }

        public static ComponentResourceKey MediumGrayFourColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayFourColor);
            }
        }

        /// <summary>
        /// The dark gray keys take enum values 12 through 15 in declaration order. A missing
        /// dictionary entry for any of them does not fail at this point; the failure only appears
        /// when the key is looked up.
        /// </summary>
        public static ComponentResourceKey DarkGrayOneColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayOneColor);
            }
        }

        public static ComponentResourceKey DarkGrayTwoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayTwoColor);
            }
        }

        public static ComponentResourceKey DarkGrayThreeColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayThreeColor);
            }
        }

        public static ComponentResourceKey DarkGrayFourColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayFourColor);
            }
        }

        /// <summary>
        /// BlackColor is value 16. Like every getter here, it allocates a small key object per
        /// call; code that asks for the key in a tight loop can keep one instance, since equal keys
        /// are interchangeable.
        /// </summary>
        public static ComponentResourceKey BlackColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors), 
                    ColorKeys.BlackColor);
            }
        }

        public static ComponentResourceKey TodoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.TodoColor);
            }
        }

        /// <summary>
        /// Start is value 18 and end is value 19, and they are separate resources. A gradient that
        /// uses both needs both entries defined: a StaticResource reference to a missing key throws
        /// when the XAML loads, while a DynamicResource reference leaves the property at its
        /// default value.
        /// </summary>
        public static ComponentResourceKey BackstageBackgroundGradientStartColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.BackstageBackgroundGradientStartColor);
            }
        }

        public static ComponentResourceKey BackstageBackgroundGradientEndColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.BackstageBackgroundGradientEndColor);
            }
        }

        /// <summary>
        /// The two alternating keys are values 22 and 23. They are independent entries, so
        /// replacing one does not change the other.
        /// </summary>
        public static ComponentResourceKey AlternatingOneColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.AlternatingOneColor);
            }
        }

        public static ComponentResourceKey AlternatingTwoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.AlternatingTwoColor);
            }
        }

        /// <summary>
        /// NewRowColor is value 24 and AddNewRecordColor is 25; they are distinct keys even though
        /// the two names read alike.
        /// </summary>
        public static ComponentResourceKey NewRowColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.NewRowColor);
            }
        }

        public static ComponentResourceKey AddNewRecordColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.AddNewRecordColor);
            }
        }

        /// <summary>
        /// TransparentColor is value 26. It resolves like every other key, so whatever its
        /// dictionary entry holds is what consumers get.
        /// </summary>
        public static ComponentResourceKey TransparentColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.TransparentColor);
            }
        }

        /// <summary>
        /// WhiteAlpha75Color is value 27. The suffixed keys are their own enum members, not
        /// variants derived from the base key at lookup time, so each one needs its own dictionary
        /// entry.
        /// </summary>
        public static ComponentResourceKey WhiteAlpha75Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.WhiteAlpha75Color);
            }
        }
        
        /// <summary>
        /// LightGrayOneAlpha25Color is 28 and LightGrayOneAlpha50Color is 29. Their entries are
        /// looked up separately from LightGrayOneColor at 2.
        /// </summary>
        public static ComponentResourceKey LightGrayOneAlpha25Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayOneAlpha25Color);
            }
        }
        
        public static ComponentResourceKey LightGrayOneAlpha50Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayOneAlpha50Color);
            }
        }
        
        /// <summary>
        /// LightGrayThreeAlpha58Color is value 30. The next four keys follow at 31 through 34 in
        /// enum order, which differs from the order of their properties here.
        /// </summary>
        public static ComponentResourceKey LightGrayThreeAlpha58Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightGrayThreeAlpha58Color);
            }
        }

        public static ComponentResourceKey MediumGrayThreeAlpha50Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayThreeAlpha50Color);
            }
        }

        public static ComponentResourceKey MediumGrayOneAlpha75Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MediumGrayOneAlpha75Color);
            }
        }

        public static ComponentResourceKey DarkGrayThreeAlpha65Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayThreeAlpha65Color);
            }
        }

        public static ComponentResourceKey DarkGrayFourAlpha50Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayFourAlpha50Color);
            }
        }

        /// <summary>
        /// DarkGrayFourAlpha25Color is value 35, the last of the suffixed gray members before the
        /// focus keys.
        /// </summary>
        public static ComponentResourceKey DarkGrayFourAlpha25Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DarkGrayFourAlpha25Color);
            }
        }

        /// <summary>
        /// The position of a property has no bearing on its key. This property sits among the early
        /// ones, yet its enum member GroupAreaBackgroundColor is value 101.
        /// </summary>
        public static ComponentResourceKey GroupAreaBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.GroupAreaBackgroundColor);
            }
        }

        /// <summary>
        /// DefaultFocusColor is value 37 and DefaultUnfocusColor is 36. The properties appear in
        /// the opposite order to the enum, which is harmless because only the member's identity
        /// goes into the key.
        /// </summary>
        public static ComponentResourceKey DefaultFocusColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultFocusColor);
            }
        }

        public static ComponentResourceKey DefaultUnfocusColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultUnfocusColor);
            }
        }

        /// <summary>
        /// Button keys cover three states with four roles each, in the same role order of border,
        /// background, focus border and foreground. Normal takes values 38 to 41, Default 42 to 45
        /// and Disabled 46 to 49. For example, ButtonDefaultFocusBorderColor is 38 + 4 + 2 = 44.
        /// </summary>
        public static ComponentResourceKey ButtonNormalBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonNormalBorderColor);
            }
        }

        public static ComponentResourceKey ButtonNormalBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonNormalBackgroundColor);
            }
        }

        public static ComponentResourceKey ButtonNormalFocusBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonNormalFocusBorderColor);
            }
        }

        public static ComponentResourceKey ButtonNormalForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonNormalForegroundColor);
            }
        }

        /// <summary>
        /// The Default state keys follow the same role order as the Normal ones above, so each
        /// getter's enum member is the Normal value plus four.
        /// </summary>
        public static ComponentResourceKey ButtonDefaultBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDefaultBorderColor);
            }
        }

        public static ComponentResourceKey ButtonDefaultBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDefaultBackgroundColor);
            }
        }

        public static ComponentResourceKey ButtonDefaultFocusBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDefaultFocusBorderColor);
            }
        }

        public static ComponentResourceKey ButtonDefaultForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDefaultForegroundColor);
            }
        }

        /// <summary>
        /// The Disabled state keys are the Normal values plus eight. For example,
        /// ButtonDisabledForegroundColor is 41 + 8 = 49.
        /// </summary>
        public static ComponentResourceKey ButtonDisabledBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDisabledBorderColor);
            }
        }

        public static ComponentResourceKey ButtonDisabledBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDisabledBackgroundColor);
            }
        }

        public static ComponentResourceKey ButtonDisabledFocusBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDisabledFocusBorderColor);
            }
        }

        public static ComponentResourceKey ButtonDisabledForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ButtonDisabledForegroundColor);
            }
        }

        /// <summary>
        /// TreeViewHighLightBackgroundColor is value 50 and TreeListViewHighLightBorderColor is 51.
        /// The two names differ in more than their last word, and each getter uses its exact
        /// member.
        /// </summary>
        public static ComponentResourceKey TreeViewHighLightBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.TreeViewHighLightBackgroundColor);
            }
        }

        public static ComponentResourceKey TreeListViewHighLightBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.TreeListViewHighLightBorderColor);
            }
        }

        /// <summary>
        /// The list view keys run from 52 to 57 in pairs of foreground then background, for the
        /// highlight, selected and inactive states in that order.
        /// </summary>
        public static ComponentResourceKey DefaultListViewHighLightForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultListViewHighLightForegroundColor);
            }
        }

        public static ComponentResourceKey DefaultListViewHighLightBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultListViewHighLightBackgroundColor);
            }
        }

        public static ComponentResourceKey DefaultListViewSelectedForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultListViewSelectedForegroundColor);
            }
        }

        public static ComponentResourceKey DefaultListViewSelectedBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultListViewSelectedBackgroundColor);
            }
        }

        public static ComponentResourceKey DefaultListViewInactiveForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultListViewInactiveForegroundColor);
            }
        }

        public static ComponentResourceKey DefaultListViewInactiveBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultListViewInactiveBackgroundColor);
            }
        }

        /// <summary>
        /// The scrollbar keys are values 58 to 61: generic default, generic active, light default,
        /// light active.
        /// </summary>
        public static ComponentResourceKey GenericScrollBarDefaultColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.GenericScrollBarDefaultColor);
            }
        }

        public static ComponentResourceKey GenericScrollBarActiveColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.GenericScrollBarActiveColor);
            }
        }

        public static ComponentResourceKey LightScrollBarDefaultColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightScrollBarDefaultColor);
            }
        }

        public static ComponentResourceKey LightScrollBarActiveColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.LightScrollBarActiveColor);
            }
        }

        /// <summary>
        /// The action indicator keys take values 62 to 76 in the order they appear here. For
        /// example, ActionIndicatorDeleteColor is 62 + 7 = 69.
        /// </summary>
        public static ComponentResourceKey ActionIndicatorDisabledColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorDisabledColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorNeutralGrayColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorNeutralGrayColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorDarkGrayColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorDarkGrayColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorWhiteColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorWhiteColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorCreateColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorCreateColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorEditColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorEditColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorOpenColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorOpenColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorDeleteColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorDeleteColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorGotoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorGotoColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorHistoryColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorHistoryColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorRevisionColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorRevisionColor);
            }
        }

        public static ComponentResourceKey ActionIndicatorPropertiesColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorPropertiesColor);
            }
        }
        
        public static ComponentResourceKey ActionIndicatorReferenceColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorReferenceColor);
            }
        }
        
        /// <summary>
        /// ActionIndicatorAiColor is value 75. It is a different key from AiPurpleColor at 118, so
        /// changing one entry does not affect the other.
        /// </summary>
        public static ComponentResourceKey ActionIndicatorAiColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorAiColor);
            }
        }

        /// <summary>
        /// ActionIndicatorGlyphForegroundColor is value 76, the last action indicator member.
        /// </summary>
        public static ComponentResourceKey ActionIndicatorGlyphForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ActionIndicatorGlyphForegroundColor);
            }
        }

        /// <summary>
        /// The step control keys for inactive, active, working, succeeded, failed and rolled back
        /// are values 77 to 82.
        /// </summary>
        public static ComponentResourceKey StepControlInactiveColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlInactiveColor);
            }
        }
        
        public static ComponentResourceKey StepControlActiveColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlActiveColor);
            }
        }

        public static ComponentResourceKey StepControlWorkingColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlWorkingColor);
            }
        }

        public static ComponentResourceKey StepControlSucceededColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlSucceededColor);
            }
        }

        /// <summary>
        /// StepControlWarningColor is declared here between succeeded and failed, but its enum
        /// value is 117 because its member comes much later in the enum. That gap does not affect
        /// lookups.
        /// </summary>
        public static ComponentResourceKey StepControlWarningColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlWarningColor);
            }
        }

        public static ComponentResourceKey StepControlFailedColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlFailedColor);
            }
        }

        public static ComponentResourceKey StepControlRolledBackColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.StepControlRolledBackColor);
            }
        }

        /// <summary>
        /// DiffControl keys are values 102 to 106, in the order inactive, added, child changed,
        /// changed, removed.
        /// </summary>
        public static ComponentResourceKey DiffControlInactiveColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DiffControlInactiveColor);
            }
        }
        
        public static ComponentResourceKey DiffControlAddedColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DiffControlAddedColor);
            }
        }

        public static ComponentResourceKey DiffControlChildChangedColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DiffControlChildChangedColor);
            }
        }

        public static ComponentResourceKey DiffControlChangedColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DiffControlChangedColor);
            }
        }

        public static ComponentResourceKey DiffControlRemovedColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DiffControlRemovedColor);
            }
        }

        /// <summary>
        /// IconBackgroundColor is value 83, with its two suffixed keys at 84 and 85, each resolved
        /// on its own.
        /// </summary>
        public static ComponentResourceKey IconBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IconBackgroundColor);
            }
        }

        public static ComponentResourceKey IconBackgroundAlpha50Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IconBackgroundAlpha50Color);
            }
        }

        public static ComponentResourceKey IconBackgroundAlpha20Color
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IconBackgroundAlpha20Color);
            }
        }

        /// <summary>
        /// The four keys in this group are values 86 to 89. Their names are used as they stand in
        /// both the property and the enum member.
        /// </summary>
        public static ComponentResourceKey IxteVoRedColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IxteVoRedColor);
            }
        }

        public static ComponentResourceKey IxteVoGreyColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IxteVoGreyColor);
            }
        }

        public static ComponentResourceKey IxteVoLightBlueLightColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IxteVoLightBlueLightColor);
            }
        }
        public static ComponentResourceKey IxteVoLightBlueDarkColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.IxteVoLightBlueDarkColor);
            }
        }

        /// <summary>
        /// TextBlueForegroundColor is value 90.
        /// </summary>
        public static ComponentResourceKey TextBlueForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.TextBlueForegroundColor);
            }
        }

        /// <summary>
        /// MessageInfoColor is 91 and MessageInfoLightColor is 92.
        /// </summary>
        public static ComponentResourceKey MessageInfoColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MessageInfoColor);
            }
        }

        public static ComponentResourceKey MessageInfoLightColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.MessageInfoLightColor);
            }
        }

        /// <summary>
        /// ErrorColor is 94, WarningColor is 95 and ValidationErrorColor is 96. WarningColor is a
        /// different member from StepControlWarningColor, so the two resolve separately.
        /// </summary>
        public static ComponentResourceKey ErrorColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ErrorColor);
            }
        }

        public static ComponentResourceKey WarningColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.WarningColor);
            }
        }

        public static ComponentResourceKey ValidationErrorColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.ValidationErrorColor);
            }
        }

        /// <summary>
        /// The two toolbar icon foreground keys are 97 and 98, listed first then second in both
        /// places.
        /// </summary>
        public static ComponentResourceKey DefaultToolbarIconFirstForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultToolbarIconFirstForegroundColor);
            }
        }

        public static ComponentResourceKey DefaultToolbarIconSecondForegroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultToolbarIconSecondForegroundColor);
            }
        }

        /// <summary>
        /// The drop-down background and border keys are values 99 and 100.
        /// </summary>
        public static ComponentResourceKey DefaultDropDownBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultDropDownBackgroundColor);
            }
        }

        public static ComponentResourceKey DefaultDropDownBorderColor
        {
            get
            {
                return new ComponentResourceKey(
                    typeof(Colors),
                    ColorKeys.DefaultDropDownBorderColor);
            }
        }

        /// <summary>
        /// The Diff keys from here on are values 107 to 111. They are separate from the DiffControl
        /// keys at 102 to 106, so DiffAddedColor and DiffControlAddedColor need separate dictionary
        /// entries. The single-line getters build the key exactly as the multi-line ones above do.
        /// </summary>
        public static ComponentResourceKey DiffInactiveColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DiffInactiveColor);
            }
        }

        public static ComponentResourceKey DiffAddedColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DiffAddedColor);
            }
        }

        public static ComponentResourceKey DiffChildChangedColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DiffChildChangedColor);
            }
        }

        public static ComponentResourceKey DiffChangedColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DiffChangedColor);
            }
        }

        public static ComponentResourceKey DiffRemovedColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DiffRemovedColor);
            }
        }

        /// <summary>
        /// The four contrast keys are values 112 to 115, in the order dark on light, dark on dark,
        /// light on dark, light on light.
        /// </summary>
        public static ComponentResourceKey DarkOnLightColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DarkOnLightColor);
            }
        }
        
        public static ComponentResourceKey DarkOnDarkColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.DarkOnDarkColor);
            }
        }
        
        public static ComponentResourceKey LightOnDarkColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.LightOnDarkColor);
            }
        }
        
        public static ComponentResourceKey LightOnLightColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.LightOnLightColor);
            }
        }

        /// <summary>
        /// LinkForegroundColor is value 116.
        /// </summary>
        public static ComponentResourceKey LinkForegroundColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.LinkForegroundColor);
            }
        }
        
        /// <summary>
        /// AiPurpleColor is value 118.
        /// </summary>
        public static ComponentResourceKey AiPurpleColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.AiPurpleColor);
            }
        }
        
        /// <summary>
        /// The three select keys are 119, 120 and 121: background, its suffixed variant, then
        /// foreground.
        /// </summary>
        public static ComponentResourceKey ModernSelectBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernSelectBackgroundColor);
            }
        }
        
        public static ComponentResourceKey ModernSelectBackgroundAlpha50Color
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernSelectBackgroundAlpha50Color);
            }
        }
        
        public static ComponentResourceKey ModernSelectForegroundColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernSelectForegroundColor);
            }
        }
        
        /// <summary>
        /// The hover background keys are 122 and 123.
        /// </summary>
        public static ComponentResourceKey ModernHoverBackgroundColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernHoverBackgroundColor);
            }
        }
        
        public static ComponentResourceKey ModernHoverBackgroundAlphaColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernHoverBackgroundAlphaColor);
            }
        }
        
        /// <summary>
        /// ModernTextSelectColor is 124 and ModernTextSelectColor2 is 125. The trailing digit is
        /// part of the member name, so the two are separate keys.
        /// </summary>
        public static ComponentResourceKey ModernTextSelectColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernTextSelectColor);
            }
        }
        
        public static ComponentResourceKey ModernTextSelectColor2
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernTextSelectColor2);
            }
        }

        /// <summary>
        /// OffWhiteColor is value 126. It is unrelated to WhiteColor at 0 as far as lookup is
        /// concerned.
        /// </summary>
        public static ComponentResourceKey OffWhiteColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.OffWhiteColor);
            }
        }

        /// <summary>
        /// ModernLightMediumGreyColor is 127 and ModernLightMediumGrey2Color is 128, the highest
        /// value in the enum.
        /// </summary>
        public static ComponentResourceKey ModernLightMediumGreyColor
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernLightMediumGreyColor);
            }
        }

        public static ComponentResourceKey ModernLightMediumGrey2Color
        {
            get
            {
                return new ComponentResourceKey(typeof(Colors), ColorKeys.ModernLightMediumGrey2Color);
            }
        }
        #endregion
        
        #region Public Enums
        /// <summary>
        /// Members take implicit integer values from 0 in declaration order, from WhiteColor at 0
        /// to ModernLightMediumGrey2Color at 128. Reordering, or inserting a member in the middle,
        /// renumbers every member after it. Keys built by name on both sides still match, but
        /// anything that stored a number would then point at a different member. Adding a member at
        /// the end leaves every existing value unchanged.
        /// </summary>
        public enum ColorKeys
        {
            /// <summary>
            /// Value 0, so default(ColorKeys) is this member: an unassigned ColorKeys field or a
            /// zeroed cast reads as WhiteColor.
            /// </summary>
            WhiteColor,
            LighterGrayOneColor,
            LightGrayOneColor,
            LightGrayTwoColor,
            LightGrayThreeColor,
            LightGrayFourColor,
            MediumGrayOneColor,
            MediumGrayTwoColor,
            MediumGrayTwoAlpha50Color,
            MediumtGrayTwoAlpha50Color,
            MediumGrayThreeColor,
            MediumGrayFourColor,
            DarkGrayOneColor,
            DarkGrayTwoColor,
            DarkGrayThreeColor,
            DarkGrayFourColor,
            BlackColor,
            TodoColor,
            BackstageBackgroundGradientStartColor,
            BackstageBackgroundGradientEndColor,
            SpecificationBackgroundColor,
            SpecificationForegroundColor,
            AlternatingOneColor,
            AlternatingTwoColor,
            NewRowColor,
            AddNewRecordColor,
            TransparentColor,
            WhiteAlpha75Color,
            LightGrayOneAlpha25Color,
            LightGrayOneAlpha50Color,
            LightGrayThreeAlpha58Color,
            MediumGrayThreeAlpha50Color,
            MediumGrayOneAlpha75Color,
            DarkGrayThreeAlpha65Color,
            DarkGrayFourAlpha50Color,
            DarkGrayFourAlpha25Color,
            /// <summary>
            /// These two are declared in the reverse of their property order, giving
            /// DefaultUnfocusColor 36 and DefaultFocusColor 37.
            /// </summary>
            DefaultUnfocusColor,
            DefaultFocusColor,
            ButtonNormalBorderColor,
            ButtonNormalBackgroundColor,
            ButtonNormalFocusBorderColor,
            ButtonNormalForegroundColor,
            ButtonDefaultBorderColor,
            ButtonDefaultBackgroundColor,
            ButtonDefaultFocusBorderColor,
            ButtonDefaultForegroundColor,
            ButtonDisabledBorderColor,
            ButtonDisabledBackgroundColor,
            ButtonDisabledFocusBorderColor,
            ButtonDisabledForegroundColor,
            TreeViewHighLightBackgroundColor,
            TreeListViewHighLightBorderColor,
            DefaultListViewHighLightForegroundColor,
            DefaultListViewHighLightBackgroundColor,
            DefaultListViewSelectedForegroundColor,
            DefaultListViewSelectedBackgroundColor,
            DefaultListViewInactiveForegroundColor,
            DefaultListViewInactiveBackgroundColor,
            GenericScrollBarDefaultColor,
            GenericScrollBarActiveColor,
            LightScrollBarDefaultColor,
            LightScrollBarActiveColor,
            ActionIndicatorDisabledColor,
            ActionIndicatorNeutralGrayColor,
            ActionIndicatorDarkGrayColor,
            ActionIndicatorWhiteColor,
            ActionIndicatorCreateColor,
            ActionIndicatorEditColor,
            ActionIndicatorOpenColor,
            ActionIndicatorDeleteColor,
            ActionIndicatorGotoColor,
            ActionIndicatorHistoryColor,
            ActionIndicatorRevisionColor,
            ActionIndicatorPropertiesColor,
            ActionIndicatorReferenceColor,
            ActionIndicatorAiColor,
            ActionIndicatorGlyphForegroundColor,
            StepControlInactiveColor,
            StepControlActiveColor,
            StepControlWorkingColor,
            StepControlSucceededColor,
            StepControlFailedColor,
            StepControlRolledBackColor,
            /// <summary>
            /// The icon background members sit at 83 to 85, between the step control members and
            /// the group of four at 86.
            /// </summary>
            IconBackgroundColor,
            IconBackgroundAlpha50Color,
            IconBackgroundAlpha20Color,
            IxteVoRedColor,
            IxteVoGreyColor,
            IxteVoLightBlueLightColor,
            IxteVoLightBlueDarkColor,
            TextBlueForegroundColor,
            MessageInfoColor,
            MessageInfoLightColor,
            InfoColor,
            ErrorColor,
            WarningColor,
            ValidationErrorColor,
            DefaultToolbarIconFirstForegroundColor,
            DefaultToolbarIconSecondForegroundColor,
            DefaultDropDownBackgroundColor,
            DefaultDropDownBorderColor,
            GroupAreaBackgroundColor,
            DiffControlInactiveColor,
            DiffControlAddedColor,
            DiffControlChildChangedColor,
            DiffControlChangedColor,
            DiffControlRemovedColor,
            DiffInactiveColor,
            DiffAddedColor,
            DiffChildChangedColor,
            DiffChangedColor,
            DiffRemovedColor,
            DarkOnLightColor,
            DarkOnDarkColor,
            LightOnDarkColor,
            LightOnLightColor,
            LinkForegroundColor,
            /// <summary>
            /// This member sits far from the other step control members. Moving it up beside them
            /// would renumber it and every member between its old and new places.
            /// </summary>
            StepControlWarningColor,
            AiPurpleColor,
            ModernSelectBackgroundColor,
            ModernSelectBackgroundAlpha50Color,
            ModernSelectForegroundColor,
            ModernHoverBackgroundColor,
            ModernHoverBackgroundAlphaColor,
            ModernTextSelectColor,
            ModernTextSelectColor2,
            OffWhiteColor,
            ModernLightMediumGreyColor,
            /// <summary>
            /// Last member, value 128. A member added after it would get 129 and leave all current
            /// values as they are.
            /// </summary>
            ModernLightMediumGrey2Color
        }
        #endregion
    }
}
