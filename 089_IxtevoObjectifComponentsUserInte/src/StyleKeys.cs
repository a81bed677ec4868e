/*
 * Publishes named WPF resource keys so that markup and code can point at shared styles without
 * string names. Each static property of Styles builds a ComponentResourceKey from two parts: the
 * Styles type, and one member of the nested StyleKeys enumeration, which serves as the resource
 * id. Nothing is cached. A getter makes a new key on each read, and lookups still succeed because
 * ComponentResourceKey compares by type and id rather than by reference. A consumer receives
 * whatever dictionary entry was declared with an equal key, so the enum member chosen inside the
 * getter decides which style is found, not the property's name. The #region blocks only group
 * properties for reading and have no effect on any key.
 */
namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
   using System.Windows;

   /// <summary>
   /// Holds no instance data. Every member is static or nested, so callers write Styles.SomeKey in
   /// code, or use x:Static in XAML, and never create an instance. Its own Type object is the first
   /// half of every key handed out below, which ties those keys to the assembly that contains this
   /// class.
   /// </summary>
   public class Styles
   {
      #region Style keys

      #region Global style keys

      /// <summary>
      /// Every property below follows the same pattern. The getter pairs typeof(Styles) with the
      /// StyleKeys member of the same name; here that member has ordinal 0. Two reads give two
      /// distinct objects that are still Equal and share a hash code, so either one finds the same
      /// dictionary entry.
      /// </summary>
      public static ComponentResourceKey DevelopmentFocusVisualStyle
      {
         get
         {
            // Both arguments must match for a lookup to hit. An entry declared with
            // DevelopmentFocusVisualStyle as its id but a different owning type would not be Equal
            // to this key. The reverse also holds: the same type with a different enum member
            // gives a different key.
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DevelopmentFocusVisualStyle);
         }
      }

      #endregion Global style keys

      #region Application and window style keys

      /// <summary>
      /// Uses IxtevoApplicationWindowStyle, ordinal 1. Equality of boxed enum ids checks both the
      /// enum type and the value, so an int 1 used as an id would not match this key. If the member
      /// is renamed, this getter and any markup that names the member directly have to change
      /// together.
      /// </summary>
      public static ComponentResourceKey IxtevoApplicationWindowStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.IxtevoApplicationWindowStyle);
         }
      }

      /// <summary>
      /// Uses ordinal 2. As with each getter here, pointing this property at a different StyleKeys
      /// member would compile without error and silently resolve that other member's style.
      /// </summary>
      public static ComponentResourceKey IxtevoModalDialogWindowStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.IxtevoModalDialogWindowStyle);
         }
      }

      /// <summary>
      /// Uses IxtevoWelcomeScreenWindowStyle, ordinal 3, the last of the three window keys that are
      /// numbered consecutively from 1.
      /// </summary>
      public static ComponentResourceKey IxtevoWelcomeScreenWindowStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.IxtevoWelcomeScreenWindowStyle);
         }
      }

      /// <summary>
      /// Uses ordinal 4. The key holds no style itself; the Style it resolves to comes from
      /// whichever dictionary declared an entry under an equal key.
      /// </summary>
      public static ComponentResourceKey MainWindowBorderStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MainWindowBorderStyle);
         }
      }

      /// <summary>
      /// Uses WindowTitleBarMenuStyle, ordinal 7. Its menu-item companion just below uses ordinal
      /// 8.
      /// </summary>
      public static ComponentResourceKey WindowTitleBarMenuStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WindowTitleBarMenuStyle);
         }
      }

      public static ComponentResourceKey WindowTitleBarMenuItemStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WindowTitleBarMenuItemStyle);
         }
      }

      /// <summary>
      /// The three Default menu keys use consecutive ordinals: DefaultMenuStyle 9,
      /// DefaultMainMenuItemStyle 10 and DefaultMenuItemStyle 11, in the same order as these
      /// properties.
      /// </summary>
      public static ComponentResourceKey DefaultMenuStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultMenuStyle);
         }
      }

      public static ComponentResourceKey DefaultMainMenuItemStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultMainMenuItemStyle);
         }
      }

      public static ComponentResourceKey DefaultMenuItemStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultMenuItemStyle);
         }
      }

      /// <summary>
      /// This property is declared ahead of MainApplicationContentWindowStyle, yet its enum member
      /// comes after that one (ordinal 6 against 5). Property order and enum order are independent;
      /// only the member named in the getter matters.
      /// </summary>
      public static ComponentResourceKey MainApplicationContentWindowHighLightStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MainApplicationContentWindowHighLightStyle);
         }
      }

      public static ComponentResourceKey MainApplicationContentWindowStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MainApplicationContentWindowStyle);
         }
      }

      /// <summary>
      /// The three title-bar text keys map to ordinals 12, 13 and 14, matching the property order
      /// here.
      /// </summary>
      public static ComponentResourceKey WindowTitleBarTextStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WindowTitleBarTextStyle);
         }
      }

      public static ComponentResourceKey ToolWindowTitleBarTextStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ToolWindowTitleBarTextStyle);
         }
      }

      public static ComponentResourceKey WindowTitleBarTextHighlightStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WindowTitleBarTextHighlightStyle);
         }
      }

      #endregion Application and window style keys

      #region Style keys for use within modal dialog windows and on the welcome screen

      /// <summary>
      /// The dialog keys in this region occupy one unbroken run of the enumeration, from
      /// DialogWindowBorderStyle at 15 to DialogTabBlockStyle at 22.
      /// </summary>
      public static ComponentResourceKey DialogWindowBorderStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowBorderStyle);
         }
      }

      public static ComponentResourceKey DialogWindowBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowBackgroundStyle);
         }
      }

      public static ComponentResourceKey DialogWindowContentBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowContentBackgroundStyle);
         }
      }

      /// <summary>
      /// Uses DialogWindowBackgroundGridStyle, ordinal 18. The enum keeps it between the content
      /// background (17) and the description background (19), just as the properties do.
      /// </summary>
      public static ComponentResourceKey DialogWindowBackgroundGridStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowBackgroundGridStyle);
         }
      }

      public static ComponentResourceKey DialogWindowDescriptionBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowDescriptionBackgroundStyle);
         }
      }

      public static ComponentResourceKey DialogWindowButtonsBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowButtonsBackgroundStyle);
         }
      }

      /// <summary>
      /// Uses ordinal 21. A Backstage counterpart with a similar name,
      /// BackstageDialogButtonsUniformGridStyle, is a separate member (52) and resolves separately.
      /// </summary>
      public static ComponentResourceKey DialogWindowButtonsUniformGridStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowButtonsUniformGridStyle);
         }
      }

      public static ComponentResourceKey DialogTabBlockStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogTabBlockStyle);
         }
      }

      #endregion Style keys for use within modal dialog windows and on the welcome screen

      #region Font/headline style keys
      #region Classic font/headline style keys
      /// <summary>
      /// The font and headline keys run from MainFontStyle at 23 through DialogWindowHeadline1Style
      /// at 42, in the same order as these properties.
      /// </summary>
      public static ComponentResourceKey MainFontStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MainFontStyle);
         }
      }

      public static ComponentResourceKey BigFontStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BigFontStyle);
         }
      }

      public static ComponentResourceKey MediumGrayFontStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MediumGrayFontStyle);
         }
      }

      public static ComponentResourceKey DarkGrayFontStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DarkGrayFontStyle);
         }
      }

      public static ComponentResourceKey MainHeadlineStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MainHeadlineStyle);
         }
      }

      /// <summary>
      /// Uses WelcomeScreenContentBackgroundStyle, ordinal 28. It is grouped under fonts here, but
      /// grouping has no bearing on lookup.
      /// </summary>
      public static ComponentResourceKey WelcomeScreenContentBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WelcomeScreenContentBackgroundStyle);
         }
      }

      public static ComponentResourceKey WelcomeScreenHeadline1Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WelcomeScreenHeadline1Style);
         }
      }

      public static ComponentResourceKey WelcomeScreenHeadline2Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WelcomeScreenHeadline2Style);
         }
      }

      public static ComponentResourceKey WelcomeScreenParagraphStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WelcomeScreenParagraphStyle);
         }
      }

      /// <summary>
      /// The numbered headline keys are separate members, not one key with a level. Headline1Style
      /// is 32 and Headline5Style is 37, and Headline1SubStyle sits between them. Adding 1 to
      /// Headline1Style's ordinal therefore gives Headline1SubStyle (33), not Headline2Style (34).
      /// </summary>
      public static ComponentResourceKey Headline1Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.Headline1Style);
         }
      }

      public static ComponentResourceKey Headline1SubStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.Headline1SubStyle);
         }
      }

      public static ComponentResourceKey Headline2Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.Headline2Style);
         }
      }

      public static ComponentResourceKey Headline3Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.Headline3Style);
         }
      }

      /// <summary>
      /// Uses Headline4Style, ordinal 36, which sits between Headline3Style (35) and Headline5Style
      /// (37).
      /// </summary>
      public static ComponentResourceKey Headline4Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.Headline4Style);
         }
      }

      public static ComponentResourceKey Headline5Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.Headline5Style);
         }
      }

      public static ComponentResourceKey DefaultParagraphStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultParagraphStyle);
         }
      }

      public static ComponentResourceKey RegistrationScreenParagraphStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.RegistrationScreenParagraphStyle);
         }
      }

      public static ComponentResourceKey RegistrationScreenContentControlStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.RegistrationScreenContentControlStyle);
         }
      }

      public static ComponentResourceKey DefaultInfoBlockStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultInfoBlockStyle);
         }
      }

      /// <summary>
      /// Uses DialogWindowHeadline1Style, ordinal 42. It is a different key from Headline1Style
      /// (32), so the two can resolve to different styles even though both names carry Headline1.
      /// </summary>
      public static ComponentResourceKey DialogWindowHeadline1Style
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DialogWindowHeadline1Style);
         }
      }

      #endregion Classic font/headline style keys
      #endregion Font/headline style keys

      #region Style keys: Backstage

      /// <summary>
      /// TabItemFocusVisualStyle, ordinal 43, heads the Backstage group. The group continues up to
      /// BackstageDialogButtonsBackgroundStyle at 53.
      /// </summary>
      public static ComponentResourceKey TabItemFocusVisualStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TabItemFocusVisualStyle);
         }
      }

      public static ComponentResourceKey BackstageBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageBackgroundStyle);
         }
      }

      public static ComponentResourceKey BackstageContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageContainerStyle);
         }
      }

      /// <summary>
      /// Uses ContentPaneContainerStyle, ordinal 46, which sits between BackstageContainerStyle
      /// (45) and BackstageContentAreaStyle (47).
      /// </summary>
      public static ComponentResourceKey ContentPaneContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ContentPaneContainerStyle);
         }
      }
      public static ComponentResourceKey BackstageContentAreaStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageContentAreaStyle);
         }
      }

      public static ComponentResourceKey BackstageContentAreaDropShadowStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageContentAreaDropShadowStyle);
         }
      }

      public static ComponentResourceKey BackstageMenuBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageMenuBackgroundStyle);
         }
      }

      /// <summary>
      /// This property is declared after BackstageMenuBackgroundStyle, but its enum member precedes
      /// it (49 against 50). As elsewhere, only the member named in the getter matters.
      /// </summary>
      public static ComponentResourceKey BackstageActivityAreaContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageActivityAreaContainerStyle);
         }
      }

      public static ComponentResourceKey BackstageMenuBackgroundShadowStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageMenuBackgroundShadowStyle);
         }
      }

      /// <summary>
      /// Uses ordinal 52. The key for the buttons background just below uses 53.
      /// </summary>
      public static ComponentResourceKey BackstageDialogButtonsUniformGridStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageDialogButtonsUniformGridStyle);
         }
      }

      public static ComponentResourceKey BackstageDialogButtonsBackgroundStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageDialogButtonsBackgroundStyle);
         }
      }

      #endregion Style keys: Backstage

      #region Style keys: Workspace

      /// <summary>
      /// The two workspace keys use ordinals 54 and 55.
      /// </summary>
      public static ComponentResourceKey WorkspaceContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WorkspaceContainerStyle);
         }
      }

      public static ComponentResourceKey ApplicationContentContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ApplicationContentContainerStyle);
         }
      }

      #endregion Style keys: Workspace

      #region Style keys: ScrollBar

      /// <summary>
      /// The scroll-bar region mixes generic and light variants. In the enum, the generic
      /// repeat-button, thumb and horizontal-thumb members come first (56 to 58), and the light
      /// ones follow from 59.
      /// </summary>
      public static ComponentResourceKey GenericScrollBarRepeatButtonStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.GenericScrollBarRepeatButtonStyle);
         }
      }

      public static ComponentResourceKey LightScrollBarRepeatButtonStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.LightScrollBarRepeatButtonStyle);
         }
      }

      /// <summary>
      /// Uses FlatWhiteButtonStyle, ordinal 60. It falls between LightScrollBarRepeatButtonStyle
      /// (59) and LightScrollBarThumbStyle (61), and it is grouped in this region only by
      /// placement.
      /// </summary>
      public static ComponentResourceKey FlatWhiteButtonStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.FlatWhiteButtonStyle);
         }
      }

      /// <summary>
      /// Uses GenericScrollBarThumbStyle, ordinal 57, even though it is declared after three
      /// properties whose members are numbered 56, 59 and 60.
      /// </summary>
      public static ComponentResourceKey GenericScrollBarThumbStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.GenericScrollBarThumbStyle);
         }
      }

      public static ComponentResourceKey GenericScrollBarThumbHorizontalStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.GenericScrollBarThumbHorizontalStyle);
         }
      }

      public static ComponentResourceKey LightScrollBarThumbStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.LightScrollBarThumbStyle);
         }
      }

      public static ComponentResourceKey LightScrollBarThumbHorizontalStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.LightScrollBarThumbHorizontalStyle);
         }
      }

      /// <summary>
      /// Uses LightScrollBarStyle, ordinal 63, which closes the scroll-bar run.
      /// </summary>
      public static ComponentResourceKey LightScrollBarStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.LightScrollBarStyle);
         }
      }

      #endregion Style keys: ScrollBar

      #region Style keys: TextBox

      /// <summary>
      /// The text-box keys span ordinals 64 to 71, starting with ValidatingTextBoxStyle at 64.
      /// </summary>
      public static ComponentResourceKey ValidatingTextBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ValidatingTextBoxStyle);
         }
      }

      public static ComponentResourceKey MultilineTextBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MultilineTextBoxStyle);
         }
      }

      public static ComponentResourceKey BigTextBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BigTextBoxStyle);
         }
      }

      public static ComponentResourceKey MultilineBigTextBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.MultilineBigTextBoxStyle);
         }
      }

      public static ComponentResourceKey TransparentTextBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TransparentTextBoxStyle);
         }
      }

      /// <summary>
      /// Declared before SelectableTextBlockStyle, yet its member comes after it (70 against 69).
      /// Swapping the two getters' enum members would swap the styles the two properties resolve
      /// to.
      /// </summary>
      public static ComponentResourceKey SelectableTextBlockHeadlineStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.SelectableTextBlockHeadlineStyle);
         }
      }

      public static ComponentResourceKey SelectableTextBlockStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.SelectableTextBlockStyle);
         }
      }

      /// <summary>
      /// Uses SelectableTextBlockNoPaddingStyle, ordinal 71, the last of the text-box group.
      /// </summary>
      public static ComponentResourceKey SelectableTextBlockNoPaddingStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.SelectableTextBlockNoPaddingStyle);
         }
      }

      #endregion Style keys: TextBox

      #region Style keys: PasswordBox

      /// <summary>
      /// The two password-box keys use 72 and 73. The key for the text-box style with a similar
      /// name, BigTextBoxStyle, is 66 and is unrelated.
      /// </summary>
      public static ComponentResourceKey BigPasswordBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BigPasswordBoxStyle);
         }
      }

      public static ComponentResourceKey ValidatingPasswordBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ValidatingPasswordBoxStyle);
         }
      }

      #endregion Style keys: PasswordBox

      #region Style keys: Watermark

      /// <summary>
      /// Uses WatermarkStyle, ordinal 74.
      /// </summary>
      public static ComponentResourceKey WatermarkStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.WatermarkStyle);
         }
      }

      #endregion Style keys: Watermark

      #region Style keys: CheckBox

      /// <summary>
      /// Uses BigCheckBoxStyle, ordinal 84. The two check-box keys below use 85 and 86.
      /// </summary>
      public static ComponentResourceKey BigCheckBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BigCheckBoxStyle);
         }
      }

      public static ComponentResourceKey TickMarkCheckboxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TickMarkCheckboxStyle);
         }
      }

      /// <summary>
      /// Uses ToggleSwitchCheckBoxStyle, ordinal 86.
      /// </summary>
      public static ComponentResourceKey ToggleSwitchCheckBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ToggleSwitchCheckBoxStyle);
         }
      }

      #endregion Style keys: CheckBox

      #region Style keys: GroupBox

      /// <summary>
      /// The group-box keys use 75 to 79, from OpenGroupBoxStyle to ZoneGroupBoxStyle, in the same
      /// order as these properties.
      /// </summary>
      public static ComponentResourceKey OpenGroupBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.OpenGroupBoxStyle);
         }
      }

      public static ComponentResourceKey HeaderlessOpenGroupBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.HeaderlessOpenGroupBoxStyle);
         }
      }

      public static ComponentResourceKey TransparentGroupBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TransparentGroupBoxStyle);
         }
      }

      public static ComponentResourceKey HeaderlessGroupBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.HeaderlessGroupBoxStyle);
         }
      }

      public static ComponentResourceKey ZoneGroupBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ZoneGroupBoxStyle);
         }
      }

      #endregion Style keys: GroupBox

      #region Style keys: Button

      /// <summary>
      /// Uses ButtonFocusVisualStyle, ordinal 80. The other focus-visual keys are separate members:
      /// DevelopmentFocusVisualStyle 0, TabItemFocusVisualStyle 43, TreeViewItemFocusVisual 94,
      /// ListBoxItemFocusVisualStyle 96 and ListBoxFocusVisualStyle 97.
      /// </summary>
      public static ComponentResourceKey ButtonFocusVisualStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ButtonFocusVisualStyle);
         }
      }

      /// <summary>
      /// The split-button keys use 87 and 88.
      /// </summary>
      public static ComponentResourceKey SplitButtonCommandStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.SplitButtonCommandStyle);
         }
      }

      public static ComponentResourceKey SplitButtonCommandDescriptionStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.SplitButtonCommandDescriptionStyle);
         }
      }

      /// <summary>
      /// This property sits in the Button region, but its member lies near the end of the
      /// enumeration: BackstageSystemButtonCommandNameStyle is 112, and the description key below
      /// is 113.
      /// </summary>
      public static ComponentResourceKey BackstageSystemButtonCommandNameStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageSystemButtonCommandNameStyle);
         }
      }

      public static ComponentResourceKey BackstageSystemButtonCommandDescriptionStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageSystemButtonCommandDescriptionStyle);
         }
      }

      /// <summary>
      /// Uses ExecuteDispatchedOverlayMessageStyle, ordinal 89.
      /// </summary>
      public static ComponentResourceKey ExecuteDispatchedOverlayMessageStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ExecuteDispatchedOverlayMessageStyle);
         }
      }

      /// <summary>
      /// Uses ActiveServiceTaskBarTextLinksStyle, ordinal 111.
      /// </summary>
      public static ComponentResourceKey ActiveServiceTaskBarTextLinksStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ActiveServiceTaskBarTextLinksStyle);
         }
      }

      /// <summary>
      /// The tree-view keys use 90 to 95, from TreeViewItemWithBoundIsExpandedContainerStyle to
      /// TreeViewExpandCollapseToggleStyle, matching the property order here.
      /// </summary>
      public static ComponentResourceKey TreeViewItemWithBoundIsExpandedContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewItemWithBoundIsExpandedContainerStyle);
         }
      }

      public static ComponentResourceKey TreeViewItemWithFixedIsExpandedContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewItemWithFixedIsExpandedContainerStyle);
         }
      }

      public static ComponentResourceKey TreeViewItemWithBoundIsSelectedContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewItemWithBoundIsSelectedContainerStyle);
         }
      }

      public static ComponentResourceKey TreeViewItemContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewItemContainerStyle);
         }
      }

      /// <summary>
      /// Unlike most keys here, neither the property name nor the member name ends in Style. The
      /// getter still pairs it with the member of the same name, TreeViewItemFocusVisual, ordinal
      /// 94.
      /// </summary>
      public static ComponentResourceKey TreeViewItemFocusVisual
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewItemFocusVisual);
         }
      }

      public static ComponentResourceKey TreeViewExpandCollapseToggleStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewExpandCollapseToggleStyle);
         }
      }

      /// <summary>
      /// The list-box keys use 96 to 103, ending with ListBoxGroupItemWithBoundNameStyle.
      /// </summary>
      public static ComponentResourceKey ListBoxItemFocusVisualStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxItemFocusVisualStyle);
         }
      }

      public static ComponentResourceKey ListBoxFocusVisualStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxFocusVisualStyle);
         }
      }

      public static ComponentResourceKey ListBoxItemEngravedBorderContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxItemEngravedBorderContainerStyle);
         }
      }

      public static ComponentResourceKey ListBoxItemWithBoundIsSelectedContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxItemWithBoundIsSelectedContainerStyle);
         }
      }

      public static ComponentResourceKey ListBoxItemWithBoundIsCheckedContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxItemWithBoundIsCheckedContainerStyle);
         }
      }

      public static ComponentResourceKey ListBoxItemLikeButtonContainerStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxItemLikeButtonContainerStyle);
         }
      }

      /// <summary>
      /// Uses TransparentListBoxItem, ordinal 102. Like TreeViewItemFocusVisual, its name has no
      /// Style suffix.
      /// </summary>
      public static ComponentResourceKey TransparentListBoxItem
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TransparentListBoxItem);
         }
      }

      public static ComponentResourceKey ListBoxGroupItemWithBoundNameStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListBoxGroupItemWithBoundNameStyle);
         }
      }

      /// <summary>
      /// Uses ButtonOnDarkBackgroundsStyle, ordinal 104. Its check-box and combo-box counterparts
      /// further down are 109 and 110.
      /// </summary>
      public static ComponentResourceKey ButtonOnDarkBackgroundsStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ButtonOnDarkBackgroundsStyle);
         }
      }

      /// <summary>
      /// Uses BackstageSystemButtonStyle, ordinal 105. It is separate from the command name and
      /// description keys (112 and 113), which are meant for parts inside such a button.
      /// </summary>
      public static ComponentResourceKey BackstageSystemButtonStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BackstageSystemButtonStyle);
         }
      }

      /// <summary>
      /// Uses TreeViewItemLikeButtonStyle, ordinal 106, which closes this Button region.
      /// </summary>
      public static ComponentResourceKey TreeViewItemLikeButtonStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.TreeViewItemLikeButtonStyle);
         }
      }

      #endregion Style keys: Button

      #region Style keys: CheckBox

      /// <summary>
      /// This is a second region labelled CheckBox. Region labels need not be unique and are
      /// ignored by the compiler. The key uses ordinal 109.
      /// </summary>
      public static ComponentResourceKey CheckBoxOnDarkBackgroundsStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.CheckBoxOnDarkBackgroundsStyle);
         }
      }

      #endregion Style keys: CheckBox

      #region Style keys: ComboBox

      /// <summary>
      /// Uses ComboBoxOnDarkBackgroundsStyle, ordinal 110.
      /// </summary>
      public static ComponentResourceKey ComboBoxOnDarkBackgroundsStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ComboBoxOnDarkBackgroundsStyle);
         }
      }

      #endregion Style keys: ComboBox

      #region Style keys: RadioButton

      /// <summary>
      /// Uses RadioButtonActiveStyle, ordinal 107, which is placed in the enum before the popup key
      /// (108).
      /// </summary>
      public static ComponentResourceKey RadioButtonActiveStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.RadioButtonActiveStyle);
         }
      }

      #endregion Style keys: RadioButton

      #region Style keys: Popup

      /// <summary>
      /// Uses DefaultPopupStyle, ordinal 108.
      /// </summary>
      public static ComponentResourceKey DefaultPopupStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultPopupStyle);
         }
      }

      #endregion Style keys: Popup

      #region Style keys: Label

      /// <summary>
      /// Uses BigLabelStyle, ordinal 114.
      /// </summary>
      public static ComponentResourceKey BigLabelStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.BigLabelStyle);
         }
      }

      #endregion Style keys: Label

      #region Style keys: ListView

      /// <summary>
      /// The list-view keys use 115 and 116.
      /// </summary>
      public static ComponentResourceKey ListViewItemWithContextMenuStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListViewItemWithContextMenuStyle);
         }
      }

      public static ComponentResourceKey ListViewItemNoGridViewStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ListViewItemNoGridViewStyle);
         }
      }

      #endregion Style keys: ListView

      #region Style keys: XamDateTimeEditor

      /// <summary>
      /// The date and time editor keys use 117 to 121, in the same order as these properties. Each
      /// with-validation variant is its own member: 120 is the validating form of 118, and 121 is
      /// the validating form of 117.
      /// </summary>
      public static ComponentResourceKey DefaultXamDateTimeEditorStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultXamDateTimeEditorStyle);
         }
      }

      public static ComponentResourceKey DefaultXamDateEditorStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultXamDateEditorStyle);
         }
      }

      public static ComponentResourceKey DefaultXamTimeEditorStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultXamTimeEditorStyle);
         }
      }

      /// <summary>
      /// Uses DefaultXamDateEditorWithValidationStyle, ordinal 120.
      /// </summary>
      public static ComponentResourceKey DefaultXamDateEditorWithValidationStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultXamDateEditorWithValidationStyle);
         }
      }

      public static ComponentResourceKey DefaultXamDateTimeEditorWithValidationStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.DefaultXamDateTimeEditorWithValidationStyle);
         }
      }

      #endregion Style keys: XamDateTimeEditor

      #region Style keys: MenuItems

      /// <summary>
      /// Uses ViewModelContextMenuItemStyle, ordinal 122. It is separate from DefaultMenuItemStyle
      /// (11) and WindowTitleBarMenuItemStyle (8).
      /// </summary>
      public static ComponentResourceKey ViewModelContextMenuItemStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.ViewModelContextMenuItemStyle);
         }
      }
      #endregion Style keys: MenuItems

      #region Style keys: InfoBox
      /// <summary>
      /// Uses LargeInfoBoxStyle, ordinal 124. Its small counterpart below uses 125.
      /// </summary>
      public static ComponentResourceKey LargeInfoBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.LargeInfoBoxStyle);
         }
      }

      /// <summary>
      /// Uses SmallInfoBoxStyle, ordinal 125.
      /// </summary>
      public static ComponentResourceKey SmallInfoBoxStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.SmallInfoBoxStyle);
         }
      }
      #endregion Style keys: Infobox

      #region Style keys: Button
      /// <summary>
      /// This is a second Button region, which again has no effect on keys. StrokeDashButtonStyle
      /// uses ordinal 126.
      /// </summary>
      public static ComponentResourceKey StrokeDashButtonStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.StrokeDashButtonStyle);
         }
      }

      /// <summary>
      /// Uses NavigationbarExpanderStyle, ordinal 127, the last member of the enumeration.
      /// </summary>
      public static ComponentResourceKey NavigationbarExpanderStyle
      {
         get
         {
            return new ComponentResourceKey(typeof(Styles), StyleKeys.NavigationbarExpanderStyle);
         }
      }
      #endregion Style keys: Button

      #endregion Style keys

      #region Style key enumeration

      /// <summary>
      /// Supplies the resource-id half of every key. It is nested, so code names it as
      /// Styles.StyleKeys, and XAML type syntax writes it with a plus sign between the two names.
      /// No member has an explicit value, so each takes its position, from 0 for the first member
      /// to 127 for the last. Inserting a member mid-list renumbers every later member. Keys built
      /// from the enum still match each other after a rebuild, because both sides use the same
      /// members. Two members given the same explicit value, however, would produce Equal keys and
      /// collide on one dictionary entry.
      /// </summary>
      public enum StyleKeys
      {
         /// <summary>
         /// Takes ordinal 0 as the first member, so it is also the value a default(StyleKeys) would
         /// carry.
         /// </summary>
         DevelopmentFocusVisualStyle,
         IxtevoApplicationWindowStyle,
         IxtevoModalDialogWindowStyle,
         IxtevoWelcomeScreenWindowStyle,
         MainWindowBorderStyle,
         /// <summary>
         /// Listed before MainApplicationContentWindowHighLightStyle (5 against 6), the reverse of
         /// the property order above.
         /// </summary>
         MainApplicationContentWindowStyle,
         MainApplicationContentWindowHighLightStyle,
         WindowTitleBarMenuStyle,
         WindowTitleBarMenuItemStyle,
         DefaultMenuStyle,
         DefaultMainMenuItemStyle,
         DefaultMenuItemStyle,
         WindowTitleBarTextStyle,
         ToolWindowTitleBarTextStyle,
         WindowTitleBarTextHighlightStyle,
         DialogWindowBorderStyle,
         DialogWindowBackgroundStyle,
         DialogWindowContentBackgroundStyle,
         DialogWindowBackgroundGridStyle,
         DialogWindowDescriptionBackgroundStyle,
         DialogWindowButtonsBackgroundStyle,
         DialogWindowButtonsUniformGridStyle,
         DialogTabBlockStyle,
         /// <summary>
         /// The font and headline members start here at 23. Their order matches the property
         /// declarations.
         /// </summary>
         MainFontStyle,
         BigFontStyle,
         MediumGrayFontStyle,
         DarkGrayFontStyle,
         MainHeadlineStyle,
         WelcomeScreenContentBackgroundStyle,
         WelcomeScreenHeadline1Style,
         WelcomeScreenHeadline2Style,
         WelcomeScreenParagraphStyle,
         Headline1Style,
         Headline1SubStyle,
         Headline2Style,
         Headline3Style,
         Headline4Style,
         Headline5Style,
         DefaultParagraphStyle,
         RegistrationScreenParagraphStyle,
         RegistrationScreenContentControlStyle,
         DefaultInfoBlockStyle,
         DialogWindowHeadline1Style,
         TabItemFocusVisualStyle,
         BackstageBackgroundStyle,
         BackstageContainerStyle,
         ContentPaneContainerStyle,
         BackstageContentAreaStyle,
         BackstageContentAreaDropShadowStyle,
         /// <summary>
         /// Takes ordinal 49, one place ahead of BackstageMenuBackgroundStyle (50).
         /// </summary>
         BackstageActivityAreaContainerStyle,
         BackstageMenuBackgroundStyle,
         BackstageMenuBackgroundShadowStyle,
         BackstageDialogButtonsUniformGridStyle,
         BackstageDialogButtonsBackgroundStyle,
         WorkspaceContainerStyle,
         ApplicationContentContainerStyle,
         GenericScrollBarRepeatButtonStyle,
         GenericScrollBarThumbStyle,
         GenericScrollBarThumbHorizontalStyle,
         LightScrollBarRepeatButtonStyle,
         FlatWhiteButtonStyle,
         LightScrollBarThumbStyle,
         LightScrollBarThumbHorizontalStyle,
         LightScrollBarStyle,
         ValidatingTextBoxStyle,
         MultilineTextBoxStyle,
         BigTextBoxStyle,
         MultilineBigTextBoxStyle,
         TransparentTextBoxStyle,
         /// <summary>
         /// Takes ordinal 69. The headline variant on the next line takes 70.
         /// </summary>
         SelectableTextBlockStyle,
         SelectableTextBlockHeadlineStyle,
         SelectableTextBlockNoPaddingStyle,
         BigPasswordBoxStyle,
         ValidatingPasswordBoxStyle,
         WatermarkStyle,
         OpenGroupBoxStyle,
         HeaderlessOpenGroupBoxStyle,
         TransparentGroupBoxStyle,
         HeaderlessGroupBoxStyle,
         ZoneGroupBoxStyle,
         ButtonFocusVisualStyle,
         CheckBoxGreenStyle,
         CheckBoxBlueStyle,
         CheckBoxGrayStyle,
         BigCheckBoxStyle,
         TickMarkCheckboxStyle,
         ToggleSwitchCheckBoxStyle,
         SplitButtonCommandStyle,
         SplitButtonCommandDescriptionStyle,
         ExecuteDispatchedOverlayMessageStyle,
         TreeViewItemWithBoundIsExpandedContainerStyle,
         TreeViewItemWithFixedIsExpandedContainerStyle,
         TreeViewItemWithBoundIsSelectedContainerStyle,
         TreeViewItemContainerStyle,
         TreeViewItemFocusVisual,
         TreeViewExpandCollapseToggleStyle,
         ListBoxItemFocusVisualStyle,
         ListBoxFocusVisualStyle,
         ListBoxItemEngravedBorderContainerStyle,
         ListBoxItemWithBoundIsSelectedContainerStyle,
         ListBoxItemWithBoundIsCheckedContainerStyle,
         ListBoxItemLikeButtonContainerStyle,
         TransparentListBoxItem,
         ListBoxGroupItemWithBoundNameStyle,
         ButtonOnDarkBackgroundsStyle,
         BackstageSystemButtonStyle,
         TreeViewItemLikeButtonStyle,
         RadioButtonActiveStyle,
         DefaultPopupStyle,
         CheckBoxOnDarkBackgroundsStyle,
         ComboBoxOnDarkBackgroundsStyle,
         ActiveServiceTaskBarTextLinksStyle,
         BackstageSystemButtonCommandNameStyle,
         BackstageSystemButtonCommandDescriptionStyle,
         BigLabelStyle,
         ListViewItemWithContextMenuStyle,
         ListViewItemNoGridViewStyle,
         DefaultXamDateTimeEditorStyle,
         DefaultXamDateEditorStyle,
         DefaultXamTimeEditorStyle,
         DefaultXamDateEditorWithValidationStyle,
         DefaultXamDateTimeEditorWithValidationStyle,
         ViewModelContextMenuItemStyle,
         CollapsingButtonOnMissingCmdStyle,
         LargeInfoBoxStyle,
         SmallInfoBoxStyle,
         StrokeDashButtonStyle,
         /// <summary>
         /// The last member, ordinal 127. Appending new members after it leaves the ordinals of all
         /// existing members unchanged.
         /// </summary>
         NavigationbarExpanderStyle
      }

      #endregion Style key enumeration
   }
}
