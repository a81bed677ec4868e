namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
  using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
  using System;
  using System.Linq;
  using System.Windows;
  using System.Windows.Markup;


  /// <summary>
  /// Definitions of the brushes which are used to create the environment color tones in MOIN-SysML 1.0.
  /// </summary>
  public class Brushes
  {
    #region public enums
    /// <summary>
    /// Enumeration of the keys used for the ComponentResourceKeys.
    /// </summary>
    public enum BrushKeys
    {
      /// <summary>
      /// Common brush for normal text
      /// </summary>
      TextNormalForegroundBrush,

      /// <summary>
      /// Common brush for all disabled text. <br />
      /// This brush element should not be used for values which can be changed.
      /// </summary>
      TextDisabledForegroundBrush,

      /// <summary>
      /// Common brush for active text. <br />
      /// Mostly used by the current element of a context in a hierarchic tool page.
      /// </summary>
      TextActiveForegroundBrush,

      /// <summary>
      /// Common brush for blue text.
      /// </summary>
      TextBlueForegroundColorBrush,

      /// <summary>
      /// Common brush paint for labels with normal interaction behavior.
      /// </summary>
      LabelNormalForegroundBrush,

      /// <summary>
      /// Common brush for all disabled labels. <br />
      /// This brush elements should always be used for static labels which are always disabled.
      /// Dynamic labels or at which the button row is possible to enable
      /// TextNormalForegroundBrush should be used.
      /// </summary>
      LabelDisabledForegroundBrush,

      /// <summary>
      /// The white color brush.
      /// #FFFFFFFF
      /// </summary>
      WhiteColorBrush,

      /// <summary>
      /// The white color brush with alpha equal to 75.
      /// </summary>
      WhiteColorAlpha75Brush,

      /// <summary>
      /// The lighter gray one color brush.
      /// </summary>
      LighterGrayOneColorBrush,

      /// <summary>
      /// The light gray one color brush.
      /// </summary>
      LightGrayOneColorBrush,

      /// <summary>
      /// The light gray two color brush.
      /// </summary>
      LightGrayTwoColorBrush,

      /// <summary>
      /// The light gray three color brush.
      /// </summary>
      LightGrayThreeColorBrush,

      /// <summary>
      /// The light gray four color brush. This color should be used for all texts with
      /// a color lighter than MediumGrayTwoColorBrush.
      /// </summary>
      LightGrayFourColorBrush,

      /// <summary>
      /// The medium gray one color brush.
      /// </summary>
      MediumGrayOneColorBrush,

      /// <summary>
      /// The medium gray two color brush.
      /// </summary>
      MediumGrayTwoColorBrush,

      /// <summary>
      /// The medium gray two color brush with transparency of 50.
      /// </summary>
      MediumGrayTwoAlpha50ColorBrush,

      /// <summary>
      /// The medium gray two color brush with transparency of 50.
      /// </summary>
      MediumtGrayTwoAlpha50ColorBrush,

      /// <summary>
      /// The medium gray three color brush.
      /// </summary>
      MediumGrayThreeColorBrush,

      /// <summary>
      /// The medium gray three color brush with transparency of 50.
      /// </summary>
      MediumGrayThreeAlpha50ColorBrush,

      /// <summary>
      /// The medium gray four color brush. This color should be used for text with
      /// a dark tone.
      /// </summary>
      MediumGrayFourColorBrush,

      /// <summary>
      /// The dark gray one color brush.
      /// </summary>
      DarkGrayOneColorBrush,

      /// <summary>
      /// The dark gray two color brush.
      /// </summary>
      DarkGrayTwoColorBrush,

      /// <summary>
      /// The dark gray three color brush.
      /// </summary>
      DarkGrayThreeColorBrush,

      /// <summary>
      /// The dark gray four color brush. This is the darkest gray of all gray tones which contains some blue.
      /// </summary>
      DarkGrayFourColorBrush,

      /// <summary>
      /// The black color brush.
      /// #FF000000
      /// </summary>
      BlackColorBrush,

      /// <summary>
      /// Color brush for TODO colors.
      /// </summary>
      TodoColorBrush,

      /// <summary>
      /// Brush resource for tooltip backgrounds.
      /// </summary>
      TooltipBackgroundBrush,

      /// <summary>
      /// Brush resource for green background colors like the main navigation bar in the background.
      /// #ff747c5b, #ffa1b28d
      /// </summary>
      BackstageBackgroundGradientBrush,

      /// <summary>
      /// Brush resource for hole raster pattern.
      /// #ffd3e1c2
      /// </summary>
      HoleRasterBackgroundPatternBrush,

      /// <summary>
      /// Brush resource for the drop shadow.
      /// #8f3a3c37
      /// </summary>
      TaskBarInnerDropShadowBrush,

      /// <summary>
      /// Brush resource for the background in the tool workspace.
      /// #ff3a3c37
      /// </summary>
      UiBackgroundStructureBrush,

      /// <summary>
      /// Brush resource for the background in the backstage.
      /// #FFBACABE
      /// </summary>
      UiLightBackgroundStructureBrush,

      /// <summary>
      /// The background in the project management.
      /// #ff697156, #ff414734
      /// </summary>
      BackstageMenuBackgroundGradientBrush,

      /// <summary>
      /// Color of the shadow on the top of the project header line.
      /// </summary>
      BackstageTitleBarDropShadowBrush,

      /// <summary>
      /// Stroke brush for the drop shadow of the background menu area.
      /// </summary>
      BackstageMenuInnerDropShadowBrush,

      /// <summary>
      /// Brush resource for the background of the button row in project management..
      /// #ff555c42
      /// </summary>
      BackstageDialogButtonsBackgroundBrush,

      /// <summary>
      /// Brush resource for lightest gray.
      /// #FFF1F1F1
      /// </summary>
      SpecificationBackgroundColorBrush,

      /// <summary>
      /// Brush resource for text inside grids.
      /// #FF414141
      /// </summary>
      SpecificationForegroundColorBrush,

      /// <summary>
      /// Brush to distinguish alternating rows
      /// #ffefefef
      /// </summary>
      AlternatingOneColorBrush,

      /// <summary>
      /// Brush to distinguish alternating rows
      /// #ffffffff
      /// </summary>
      AlternatingTwoColorBrush,

      /// <summary>
      /// Colorbeamer scheme color: 42,63,12
      /// #FF2A3F0C
      /// </summary>
      AddNewRecordColorBrush,

      /// <summary>
      /// Colorbeamer scheme color: 60,88,18
      /// #FF3C5812
      /// </summary>
      NewRowColorBrush,

      /// <summary>
      /// Transparent color brush, can be used for background colors instead of Colors.Transparent.
      /// </summary>
      TransparentColorBrush,

      /// <summary>
      /// The light gray one color brush with transparency of 50.
      /// </summary>
      LightGrayOneAlpha50ColorBrush,

      /// <summary>
      /// The light gray three color brush with an alpha of 58
      /// </summary>
      LightGrayThreeAlpha58ColorBrush,

      /// <summary>
      /// The medium gray one color brush with transparency of 75.
      /// </summary>
      MediumGrayOneAlpha75ColorBrush,

      /// <summary>
      /// The dark gray three color brush with an alpha of 65.
      /// </summary>
      DarkGrayThreeAlpha65ColorBrush,

      /// <summary>
      /// The dark gray four color brush with an alpha of 50.
      /// </summary>
      DarkGrayFourAlpha50ColorBrush,

      /// <summary>
      /// The dark gray four color brush with an alpha of 25.
      /// </summary>
      DarkGrayFourAlpha25ColorBrush,

      /// <summary>
      /// Common brush for unfocused.
      /// </summary>
      DefaultUnfocusColorBrush,

      /// <summary>
      /// Common brush for dock manager splitter bars.
      /// #ff8bc60b
      /// </summary>
      DockManagerSplitterBrush,

      /// <summary>
      /// Common brush for focused elements which is presented by iOS.
      /// #ff2382c8
      /// Tints
      ///    #ff3d98d7
      ///    #ff54b435
      ///    #ffebebeb
      ///    #ffaaaaaa
      ///    #ffcdcdcd
      ///    #ff34aadc
      ///    #ff007aff
      ///    Highlights
      ///    #ff534b00
      ///    #ffababa1
      ///    #ffc5c5c5
      ///    #ffdfdfdf
      ///    #ffe3e3e3
      ///    #ffeaeada
      ///    #ffffcc00
      ///    #ffffe784
      ///    #fff9f9ee
      ///    #ffececec
      ///    Shadows
      ///    #ff161616
      ///    #ff252525
      ///    #ff292929
      ///    #ff3a3b37
      ///    #ff484f40
      ///    #ff4c8cea
      ///    #ff4d9b49
      ///    #ff5c3700
      ///    #ff663502
      ///    #ff504b36
      ///    #ff509062
      ///    #ff53a5ec
      ///    #ff649968
      ///    #ff93a681
      ///    Backgrounds
      ///    #ff111111
      ///    #ff1d1d1d
      ///    #ff2b2b2b
      ///    #ff363636
      ///    #ff373737
      ///    #ff404040
      ///    #ff8ac924
      ///    #ffc03939
      ///    #ffd6fd8b
      ///    #ffdd0001
      ///    #ffe4e4e4
      ///    #ffe6ffbd
      ///    #fff01c36
      ///    Misc
      ///    #ff33412e
      ///    #ff5f6d48
      ///    #ff66a530
      ///    #ff7c9b74
      ///    #ffb9b9b9
      ///    #ffc0c0c0
      ///    #ffcfd7e5
      ///    #ffe3e9f2
      ///    #ff007aff
      ///    #ffebebeb
      ///    #ffbbbbbb
      ///    Reflxes
      ///    #ff006cc9
      ///    #ff93d0f5
      ///    #ffa3d89c
      ///    #ffc4d6b0
      /// </summary>
      DefaultFocusColorBrush,

      /// <summary>
      /// Common (light) brush for (toplevel) buttons outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightButtonNormalOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for (toplevel) buttons inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      LightButtonNormalInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for (toplevel) buttons adorner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      LightButtonNormalAdornerBorderBrush,

      /// <summary>
      /// Common (light) brush for (toplevel) buttons background.
      /// #ff80a76e (InfragisticsTKComponentsColorSchemeGreen04)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen04.
      /// </summary>
      LightButtonNormalBackgroundBrush,

      /// <summary>
      /// Common (light) brush for (toplevel) buttons forground.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      LightButtonNormalForegroundBrush,

      /// <summary>
      /// Common (light) brush for default outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightButtonDefaultOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for default glow decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightButtonDefaultGlowDecoratorBrush,

      /// <summary>
      /// Common (light) brush for focus outer border.
      /// #2382c8 (DefaultFocusColor)
      /// </summary>
      LightButtonFocusOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for hover glow decoration.
      /// #7abb05 (ObjectifLightGreenOpacity100) used by FormsLayoutDesigner
      /// Brush color for Navigation Widgets, default is equal to ObjectifLightGreenOpacity100.
      /// </summary>
      LightButtonHoverGlowDecoratorBrush,

      /// <summary>
      /// Common (light) brush for pressed decoration.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// </summary>
      LightButtonPressedDecoratorBrush,

      /// <summary>
      /// Common (light) brush for pressed inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      LightButtonPressedInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for disabled outer border.
      /// #ff8ba174 (InfragisticsTKComponentsColorSchemeGreen06)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen06.
      /// </summary>
      LightButtonDisabledOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for disabled inner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      LightButtonDisabledInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for disabled forground.
      /// #bfffffff (ObjectifOpacity75)
      /// </summary>
      LightButtonDisabledForegroundBrush,

      /// <summary>
      /// Common (light) brush for button reflex background.
      /// </summary>
      LightButtonReflexBackgroundBrush,

      /// <summary>
      /// Common (dark) brush for (toplevel) buttons outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      DarkButtonNormalOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for (toplevel) buttons inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      DarkButtonNormalInnerBorderBrush,

      /// <summary>
      /// Common (dark) brush for (toplevel) buttons adorner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      DarkButtonNormalAdornerBorderBrush,

      /// <summary>
      /// Common (dark) brush for (toplevel) buttons background.
      /// #ff021019 (DarkDefaultBackgroundColorBrush)
      /// </summary>
      DarkButtonNormalBackgroundBrush,

      /// <summary>
      /// Common (dark) brush for (toplevel) buttons forground.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      DarkButtonNormalForegroundBrush,

      /// <summary>
      /// Common (dark) brush for default outer border.
      /// #ff2A3F0C (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      DarkButtonDefaultOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for default glow decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to ObjectifDarkGreenOpacity100.
      /// </summary>
      DarkButtonDefaultGlowDecoratorBrush,

      /// <summary>
      /// Common (dark) brush for focus outer border.
      /// #ff2382c8 (DefaultFocusColor)
      /// </summary>
      DarkButtonFocusOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for hover glow decoration.
      /// #ff6f9658 (WorkspaceBackgroundOverlayGradientBrushColor1) used by FormsLayoutDesigner
      /// Brush color for Navigation Widgets, default is equal to ObjectifMiddleGreenOpacity100.
      /// </summary>
      DarkButtonHoverGlowDecoratorBrush,

      /// <summary>
      /// Common (dark) brush for pressed decoration.
      /// #ff99b189 (InfragisticsTKGrayColorScheme03)
      /// </summary>
      DarkButtonPressedDecoratorBrush,

      /// <summary>
      /// Common (dark) brush for pressed inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      DarkButtonPressedInnerBorderBrush,

      /// <summary>
      /// Common (dark) brush for disabled outer border.
      /// #ff8ba174 (InfragisticsTKComponentsColorSchemeGreen06)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen06.
      /// </summary>
      DarkButtonDisabledOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for disabled inner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      DarkButtonDisabledInnerBorderBrush,

      /// <summary>
      /// Common (dark) brush for disabled forground.
      /// #bfffffff (ObjectifOpacity75)
      /// </summary>
      DarkButtonDisabledForegroundBrush,

      /// <summary>
      /// Common (dark) brush for normal engraved border.
      /// #ff7d8d69 (DarkButtonPressedDecoratorColor)
      /// </summary>
      DarkButtonNormalEngravedBorderBrush,

      /// <summary>
      /// Common (dark) brush for button reflex background.
      /// </summary>
      DarkButtonReflexBackgroundBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons outer border.
      /// #8bc60b (WorkspaceBackgroundOverlayGradientBrushColor1)
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor1.
      /// </summary>
      BackstageSystemButtonNormalOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      BackstageSystemButtonNormalInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons adorner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      BackstageSystemButtonNormalAdornerBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons background.
      /// #ff9dc229 (WorkspaceBackgroundOverlayGradientBrushColor2)
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor2.
      /// </summary>
      BackstageSystemButtonNormalBackgroundBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons forground.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      BackstageSystemButtonNormalForegroundBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons focus outer border.
      /// #ff2382c8 (DefaultFocusColor)
      /// </summary>
      BackstageSystemtButtonFocusOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons default outer border.
      /// #8bc60b (WorkspaceBackgroundOverlayGradientBrushColor1)
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor1.
      /// </summary>
      BackstageSystemButtonDefaultOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons default forground.
      /// #ff211f0b (BackstageSystemButtonFocusDecoratorColor) used by FormsLayoutDesigner for sizing decorator square.
      /// </summary>
      BackstageSystemButtonDefaultBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons default glow decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      BackstageSystemButtonDefaultGlowDecoratorBrush,

      /// <summary>
      /// Common (light) brush for (system)buttons focus outer border.
      /// #ff2382c8 (DefaultFocusColor)
      /// </summary>
      BackstageSystemButtonFocusOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons hover forground.
      /// #7abb05 (ObjectifLightGreenOpacity100)
      /// Brush color for Navigation Widgets, default is equal to ObjectifLightGreenOpacity100.
      /// </summary>
      BackstageSystemButtonHoverBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons pressed forground.
      /// #ff80a924
      /// </summary>
      BackstageSystemButtonPressedBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons pressed decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      BackstageSystemButtonPressedDecoratorBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons pressed inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      BackstageSystemButtonPressedInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons disabled outer border.
      /// #8bc60b (WorkspaceBackgroundOverlayGradientBrushColor1)
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor1.
      /// </summary>
      BackstageSystemButtonDisabledOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons disabled inner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      BackstageSystemButtonDisabledInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons disabled forground.
      /// #ff809251 (WorkspaceBackgroundOverlayGradientBrushColor3) used by FormsLayoutDesigner for grid background
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor3.
      /// </summary>
      BackstageSystemButtonDisabledForegroundBrush,

      /// <summary>
      /// Common (light) brush for (system) buttons normal engraved border.
      /// #ff252923 (DarkButtonPressedDecoratorColor)
      /// </summary>
      BackstageSystemButtonNormalEngravedBorderBrush,

      /// <summary>
      /// Common (light) brush for (system) button reflex background.
      /// </summary>
      BackstageSystemButtonReflexBackgroundBrush,

      /// <summary>
      /// Common (light) brush for combo boxes outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightComboBoxNormalOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      LightComboBoxNormalInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes adorner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      LightComboBoxNormalAdornerBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes background.
      /// #ff80a76e (InfragisticsTKComponentsColorSchemeGreen04)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen04.
      /// </summary>
      LightComboBoxNormalBackgroundBrush,

      /// <summary>
      /// Common (light) brush for combo boxes forground.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      LightComboBoxNormalForegroundBrush,

      /// <summary>
      /// Common (light) brush for combo boxes default outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightComboBoxDefaultOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes default glow decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightComboBoxDefaultGlowDecoratorBrush,

      /// <summary>
      /// Common (light) brush for combo boxes focus outer border.
      /// #ff2382c8 (DefaultFocusColor)
      /// </summary>
      LightComboBoxFocusOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes hover glow decorator.
      /// #ff809251 (WorkspaceBackgroundOverlayGradientBrushColor3)
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor3.
      /// </summary>
      LightComboBoxHoverGlowDecoratorBrush,

      /// <summary>
      /// Common (light) brush for combo boxes pressed decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      LightComboBoxPressedDecoratorBrush,

      /// <summary>
      /// Common (light) brush for combo boxes pressed inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      LightComboBoxPressedInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes disabled outer border.
      /// #ff8ba174 (InfragisticsTKComponentsColorSchemeGreen06)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen06.
      /// </summary>
      LightComboBoxDisabledOuterBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes disabled inner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      LightComboBoxDisabledInnerBorderBrush,

      /// <summary>
      /// Common (light) brush for combo boxes disabled forground.
      /// #ff809251 (WorkspaceBackgroundOverlayGradientBrushColor3)
      /// Brush color for Navigation Widgets, default is equal to WorkspaceBackgroundOverlayGradientBrushColor3.
      /// </summary>
      LightComboBoxDisabledForegroundBrush,

      /// <summary>
      /// Common (light) brush for combo boxes reflex background.
      /// </summary>
      LightComboBoxReflexBackgroundBrush,

      /// <summary>
      /// Common (light) brush for combo boxes pop up background.
      /// #ff8ba174 (WorkspaceBackgroundOverlayGradientBrushColor1)
      /// </summary>
      LightComboBoxNormalPopUpBackgroundBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      DarkComboBoxNormalOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes inner border.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      DarkComboBoxNormalInnerBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes adorner border.
      /// #8cffffff (ObjectifWhiteOpacity55)
      /// </summary>
      DarkComboBoxNormalAdornerBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes background.
      /// #ff021019 (DarkDefaultBackgroundColorBrush)
      /// </summary>
      DarkComboBoxNormalBackgroundBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes forground.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      DarkComboBoxNormalForegroundBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes default outer border.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      DarkComboBoxDefaultOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes default glow decorator.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      DarkComboBoxDefaultGlowDecoratorBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes focus outer border.
      /// #ff2382c8 (DefaultFocusColor)
      /// </summary>
      DarkComboBoxFocusOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes hover glow decorator.
      /// #ff9ebc6e (InfragisticsTKGrayColorScheme06)
      /// </summary>
      DarkComboBoxHoverGlowDecoratorBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes pressed decorator.
      /// #ff99b189 (InfragisticsTKGrayColorScheme03)
      /// </summary>
      DarkComboBoxPressedDecoratorBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes pressed inner border.
      /// #ff99b189 (InfragisticsTKGrayColorScheme03)
      /// </summary>
      DarkComboBoxPressedInnerBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes disabled outer border.
      /// #ff8ba174 (InfragisticsTKComponentsColorSchemeGreen06)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen06.
      /// </summary>
      DarkComboBoxDisabledOuterBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes disabled inner border.
      /// #ff021019
      /// </summary>
      DarkComboBoxDisabledInnerBorderBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes disabled forground.
      /// #ff021019
      /// </summary>
      DarkComboBoxDisabledForegroundBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes reflex background.
      /// </summary>
      DarkComboBoxReflexBackgroundBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes pop up background.
      /// #ff021019 (DarkDefaultBackgroundColorBrush)
      /// </summary>
      DarkComboBoxNormalPopUpBackgroundBrush,

      /// <summary>
      /// Common (dark) brush for combo boxes normal engraved border.
      /// #ff7d8d69 (InfragisticsTKComponentsColorSchemeGreen05)
      /// </summary>
      DarkComboBoxNormalEngravedBorderBrush,

      /// <summary>
      /// Common brush for TreeViews borders
      /// </summary>
      TreeViewBorderBrush,

      /// <summary>
      /// Common brush for TreeViews background
      /// </summary>
      TreeViewBackgroundBrush,

      /// <summary>
      /// Common brush for TreeViews inner shadow border
      /// </summary>
      TreeViewInnerShadowBorderBrush,

      /// <summary>
      /// Common brush for TreeViews inner highlight border
      /// </summary>
      TreeViewInnerHighlightBorderBrush,

      /// <summary>
      /// Common brush for TreeViews item inner brush
      /// </summary>
      TreeViewHighLightBackgroundColorBrush,

      /// <summary>
      /// Common brush for TreeList views item inner brush
      /// </summary>
      TreeListViewHighLightBorderColorBrush,

      /// <summary>
      /// Common brush for TreeViews item default foreground
      /// </summary>
      TreeViewItemDefaultForegroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item default background
      /// </summary>
      TreeViewItemDefaultBackgroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item hover forground
      /// </summary>
      TreeViewItemHoverForegroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item hover background
      /// </summary>
      TreeViewItemHoverBackgroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item selected forground
      /// </summary>
      TreeViewItemSelectedForegroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item selected background
      /// </summary>
      TreeViewItemSelectedBackgroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item pressed background
      /// </summary>
      TreeViewItemPressedBackgroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item pressed forground
      /// </summary>
      TreeViewItemPressedForegroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item pressed outer border
      /// </summary>
      TreeViewItemPressedOuterBorderBrush,

      /// <summary>
      /// Common brush for TreeViews item disabled forground
      /// </summary>
      TreeViewItemDisabledForegroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item disabled background
      /// </summary>
      TreeViewItemDisabledBackgroundColorBrush,

      /// <summary>
      /// Common brush for TreeViews item icon default state
      /// </summary>
      BaseTreeItemViewIconDefaultFillBrush,

      /// <summary>
      /// Common brush for TreeViews item icon active state
      /// </summary>
      BaseTreeViewItemIconActiveFillBrush,

      /// <summary>
      /// Common brush for TreeViews item drop splitter active state
      /// </summary>
      DropSplitterActiveColorbrush,

      /// <summary>
      /// Common brush for ListView content item selected inactive forground
      /// </summary>
      DefaultListViewHighLightForegroundColorBrush,

      /// <summary>
      /// Common brush for ListView content item selected inactive background
      /// </summary>
      DefaultListViewHighLightBackgroundColorBrush,

      /// <summary>
      /// Common brush for ListView content item selected active forground
      /// </summary>
      DefaultListViewSelectedForegroundColorBrush,

      /// <summary>
      /// Common brush for ListView content item selected active background
      /// </summary>
      DefaultListViewSelectedBackgroundColorBrush,

      /// <summary>
      /// Common brush for ListView content item selected active forground
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      DefaultListViewInactiveForegroundColorBrush,

      /// <summary>
      /// Common brush for ListView content item selected active background
      /// #ff000000 (ObjectifBlackOpacity100)
      /// </summary>
      DefaultListViewInactiveBackgroundColorBrush,

      /// <summary>
      /// Common brush for ScrollBar default state
      /// </summary>
      GenericScrollBarDefaultColorBrush,

      /// <summary>
      /// Common brush for ScrollBar active state
      /// </summary>
      GenericScrollBarActiveColorBrush,

      /// <summary>
      /// Common brush for ScrollBar thumb default state
      /// </summary>
      GenericScrollBarThumbDefaultColorBrush,

      /// <summary>
      /// Common brush for ScrollBar repeat button default state
      /// </summary>
      GenericScrollBarRepeatButtonDefaultColorBrush,

      /// <summary>
      /// Common brush for ScrollBar track default state
      /// </summary>
      GenericScrollBarTrackDefaultColorBrush,

      /// <summary>
      /// Common brush for ScrollBar thumb active state
      /// </summary>
      GenericScrollBarThumbActiveColorBrush,

      /// <summary>
      /// Common brush for ScrollBar repeat button active state
      /// </summary>
      GenericScrollBarRepeatButtonActiveColorBrush,

      /// <summary>
      /// Common brush for ScrollBar track active state
      /// </summary>
      GenericScrollBarTrackActiveColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar default state
      /// #ff248fd7 | #FF33CF1A (colorscheme green)
      /// </summary>
      LightScrollBarDefaultColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar active state
      /// </summary>
      LightScrollBarActiveColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar thumb default state
      /// #ff2037ee
      /// </summary>
      LightScrollBarThumbDefaultColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar repeat button default state
      /// #ff2037ee
      /// </summary>
      LightScrollBarRepeatButtonDefaultColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar track default state
      /// </summary>
      LightScrollBarTrackDefaultColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar thumb active state
      /// </summary>
      LightScrollBarThumbActiveColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar repeat button active state
      /// </summary>
      LightScrollBarRepeatButtonActiveColorBrush,

      /// <summary>
      /// Common brush for Light ScrollBar track active state
      /// #ff0000ee
      /// </summary>
      LightScrollBarTrackActiveColorBrush,

      /// <summary>
      /// Common color of the border of a tab control area.
      /// </summary>
      TabControlNormalBorderBrush,

      /// <summary>
      /// Background color of tab control.
      /// </summary>
      TabControlNormalBackgroundBrush,

      /// <summary>
      /// Brush for the Tab Panel if the drawing brush style pattern is used.
      /// </summary>
      TabControlContentBackgroundBrush,

      /// <summary>
      /// The color for a 2D inner shadow border effect inside of a tab control.
      /// #ffEBEBEB (ObjectifWhiteOpacity92)
      /// </summary>
      TabControlInnerShadowBorderBrush,

      /// <summary>
      /// The color for a 2D inner highlight border effect inside of a tab control.
      /// #ff8BC60B
      /// </summary>
      TabControlInnerHighlightBorderBrush,

      /// <summary>
      /// The background color of the tab item if it is selected.
      /// </summary>
      TabItemSelectedBackgroundBrush,

      /// <summary>
      /// The border color of the tab item if it is selected.
      /// </summary>
      TabItemSelectedBorderBrush,

      /// <summary>
      /// The text color of the tab item if it is selected.
      /// </summary>
      TabItemSelectedForegroundBrush,

      /// <summary>
      /// The background color of the tab item if it is hot.
      /// </summary>
      TabItemHotBackgroundBrush,

      /// <summary>
      /// The border color of the tab item if it is hot.
      /// </summary>
      TabItemHotBorderBrush,

      /// <summary>
      /// The text color of the tab item if it is hot.
      /// </summary>
      TabItemHotForegroundBrush,

      /// <summary>
      /// The background color of the tab item if it is disabled.
      /// </summary>
      TabItemDisabledBackgroundBrush,

      /// <summary>
      /// The border color of the tab item if it is disabled.
      /// </summary>
      TabItemDisabledBorderBrush,

      #region TextBox and GroupBox
      /// <summary>
      /// The border color of the TextBox.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      TextBoxBorderBrush,

      /// <summary>
      /// The inner shadow border color of the TextBox.
      /// #ffd8d8d8 (ObjectifBlackOpacity15)
      /// </summary>
      TextBoxInnerShadowBorderBrush,

      /// <summary>
      /// The inner highlight border color of the TextBox.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// </summary>
      TextBoxInnerHighlightBorderBrush,

      /// <summary>
      /// The background color of the TextBox.
      /// #ffffffff (ObjectifWhiteOpacity100)
      /// color mentioned in ux/controls
      /// </summary>
      TextBoxBackgroundBrush,

      /// <summary>
      /// The TextBox Background Color(Multiline).
      /// </summary>
      MultilineTextBoxBackgroundBrush,

      /// <summary>
      /// The background color of the TextBox if it is disabled.
      /// #ffeeeeee (ObjectifWhiteOpacity93)
      /// color mentioned in ux/controls
      /// </summary>
      TextBoxDisabledBackgroundBrush,

      /// <summary>
      /// Base brush for GroupBox background.
      /// #00000000 (ObjectifBlackOpacity0)
      /// </summary>
      GroupBoxBackgroundBrush,

      /// <summary>
      /// Background brush for GroupBox header.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      GroupBoxHeaderBackgroundBrush,

      /// <summary>
      /// Border brush for header.
      /// #f2ffffff (ObjectifWhiteOpacity95)
      /// </summary>
      GroupBoxHeaderBorderBrush,

      /// <summary>
      /// Border brush for GroupBox borders.
      /// #66ffffff (ObjectifWhiteOpacity40)
      /// </summary>
      GroupBoxOuterBorderBrush,

      /// <summary>
      /// Border brush for inner shadow.
      /// #33000000 (ObjectifBlackOpacity20)
      /// </summary>
      GroupBoxInnerShadowBorderBrush,

      /// <summary>
      /// Border brush for inner highlight.
      /// #33000000 (ObjectifBlackOpacity20)
      /// </summary>
      GroupBoxInnerHighlightBorderBrush,
      #endregion

      #region Highlight Box
      /// <summary>
      /// Base brush for HightlightBox background.
      /// #ffdaebac (ObjectifLightGreenOpacity30)
      /// Brush color for Navigation Widgets, default is equal to ObjectifLightGreenOpacity30.
      /// </summary>
      HighlightBoxNormalBackgroundBrush,

      /// <summary>
      /// Outer border brush for HightlightBox.
      /// #ff2a3f0c (InfragisticsTKComponentsColorSchemeGreen01)
      /// Brush color for Navigation Widgets, default is equal to InfragisticsTKComponentsColorSchemeGreen01.
      /// </summary>
      HighlightBoxNormalOuterBorderBrush,

      /// <summary>
      /// Forground brush for HightlightBox.
      /// #ff182408
      /// </summary>
      HighlightBoxNormalForegroundBrush,

      /// <summary>
      /// Inner border brush for HightlightBox.
      /// #ffd0dcae
      /// </summary>
      HighlightBoxNormalInnerBorderBrush,

      /// <summary>
      /// Hover brush for HightlightBox.
      /// #ffd0dcae
      /// </summary>
      HighlightBoxHoverBrush,

      /// <summary>
      /// Disabled outer border brush for HightlightBox.
      /// #798c64
      /// </summary>
      HighlightBoxDisabledOuterBorderBrush,

      /// <summary>
      /// Disabled inner border brush for HightlightBox.
      /// #80839c6b
      /// </summary>
      HighlightBoxDisabledInnerBorderBrush,

      /// <summary>
      /// Disabled foreground brush for HightlightBox.
      /// #b2182408
      /// </summary>
      HighlightBoxDisabledForegroundBrush,
      #endregion
      #endregion

      #region Action indicator
      /// <summary>
      /// Action indicator brush for disabled state.
      /// #bfbfbf
      /// </summary>
      ActionIndicatorDisabledColorBrush,

      /// <summary>
      /// Action indicator brush for neutral state.
      /// #4c4c49
      /// </summary>
      ActionIndicatorNeutralGrayColorBrush,

      /// <summary>
      /// Action indicator brush for dark gray state.
      /// #4c4c49
      /// </summary>
      ActionIndicatorDarkGrayColorBrush,

      /// <summary>
      /// Action indicator brush for white state.
      /// #ffffffff
      /// </summary>
      ActionIndicatorWhiteColorBrush,

      /// <summary>
      /// Action indicator brush for create border state.
      /// #ffff737d
      /// </summary>
      ActionIndicatorCreateColorBrush,

      /// <summary>
      /// Action indicator brush for edit border state.
      /// #ff819aff
      /// </summary>
      ActionIndicatorEditColorBrush,

      /// <summary>
      /// Action indicator brush for open border state.
      /// #ff67bc57
      /// </summary>
      ActionIndicatorOpenColorBrush,

      /// <summary>
      /// Action indicator brush for delete border state.
      /// #ffcc0066
      /// </summary>
      ActionIndicatorDeleteColorBrush,

      /// <summary>
      /// Action indicator brush for goto border state.
      /// #ffeb933f
      /// </summary>
      ActionIndicatorGotoColorBrush,

      /// <summary>
      /// Action indicator brush for history border state.
      /// #ff56c2da
      /// </summary>
      ActionIndicatorHistoryColorBrush,

      /// <summary>
      /// Action indicator brush for revision border state.
      /// #ffcfadde
      /// </summary>
      ActionIndicatorRevisionColorBrush,

      /// <summary>
      /// Action indicator brush for properties border state.
      /// #ffde8bc0
      /// </summary>
      ActionIndicatorPropertiesColorBrush,

      /// <summary>
      /// Action indicator brush for reference border state.
      /// #fffffdb1
      /// </summary>
      ActionIndicatorReferenceColorBrush,

      /// <summary>
      /// Action indicator brush for ai border state.
      /// #ff9d88eb
      /// </summary>
      ActionIndicatorAiColorBrush,

      /// <summary>
      /// Action indicator brush for glyph state.
      /// #191918
      /// </summary>
      ActionIndicatorGlyphForegroundColorBrush,
      /// <summary>
      /// These members sit in the action indicator region and have no documented colour. Each one
      /// is still a separate key, and the IconBackground and IxteVo properties further down build
      /// their keys from these members.
      /// </summary>
      IconBackgroundColorBrush,
      IconBackgroundAlpha50ColorBrush,
      IconBackgroundAlpha20ColorBrush,
      /// <summary>
      /// The IxteVo spelling must match the property that builds this key. Renaming only one side
      /// breaks the compile, because each property names its member directly.
      /// </summary>
      IxteVoRedColorBrush,
      IxteVoGreyColorBrush,
      #endregion

      #region Main window brushes
      #region MainWindow
      /// <summary>
      /// Common brush for main window border brush
      /// LightCheckBoxBorderBrush
      /// </summary>
      MainWindowBorderBrush,

      /// <summary>
      /// Common brush for main window background brush
      /// #ff708660
      /// </summary>
      MainWindowBackgroundBrush,
      #endregion

      #region DialogWindow
      /// <summary>
      /// Common brush for dialog window border brush
      /// LightCheckBoxBorderBrush
      /// </summary>
      DialogWindowBorderBrush,

      /// <summary>
      /// Common brush for dialog window background brush
      /// #ff708660
      /// </summary>
      DialogWindowBackgroundBrush,

      /// <summary>
      /// Common brush for dialog window buttons background brush
      /// #ff8289604
      /// </summary>
      DialogWindowButtonsBackgroundBrush,
      #endregion

      #region TitleBar
      /// <summary>
      /// Normal TitleBar border brush to draw a border around.
      /// </summary>
      NormalTitleBarBackgroundColorBrush,

      /// <summary>
      /// The maximized titlebar is rendered using two overlapped rectangles which result in a gradient with four color stops.
      /// At the moments its assumed that the gradient has a width and height of 1000px.
      /// #ff8bc60b ( 0, 500) ( 500, 1000)
      /// #ff8bc60b (500,   0) (1000,  500)
      /// #ff000000 (500,   0) (1000,  500)
      /// #ff000000 ( 0, 500) ( 500, 1000)
      /// InfragisticsTKGreenColorScheme01 : Brush for TodoColorBrush
      /// </summary>
      MaximizedTitleBarBackgroundColorBrush,

      /// <summary>
      /// Drop shadow brush which will be drwan inside the title bar if it is
      /// maximized. In normal state there won't be any drop shadow seen.
      /// #ff183404 (500, 15) (500, 35)
      /// </summary>
      TitleBarShadowBorderBrush,

      /// <summary>
      /// Highlight brush which will be drwan inside the title bar if it is
      /// maximized. In normal state there won't be any drop shadow seen.
      /// #ffbfe296 (500, 35) (500, 65)
      /// </summary>
      TitleBarHighlightBorderBrush,

      /// <summary>
      /// This is the Grip area background brush.
      /// </summary>
      GripAreaBackgroundBrush,
      #endregion

      #region BackStage
      /// <summary>
      /// Background color of the backstage.
      /// #00000000 (ObjectifBlackOpacity0)
      /// </summary>
      BackstageBackgroundSolidColorBrush,

      /// <summary>
      /// Border color of the backstage content area.
      /// </summary>
      BackstageContentAreaBorderBrush,
      #endregion

      #region Workspace
      /// <summary>
      /// Background color of the workspace.
      /// #ffffffff (ObjectifBlackOpacity0)
      /// </summary>
      WorkspaceBackgroundSolidColorBrush,

      /// <summary>
      /// The workspace is rendered using two overlapped rectangles which result in a gradient with four color stops.
      /// #ff9dc229 ( 0, 100) (250, 300)
      /// #ff8bc60b (150,   0) (400, 200)
      /// #ffcedfa0 (150,   0) (400, 200)
      /// #ffd3e1c2 ( 0, 100) (250, 300)
      /// </summary>
      WorkspaceBackgroundOverlayGradientBrush,

      /// <summary>
      /// Half transparent gradient overlay background over the backstage background area.
      /// </summary>
      BackstageBackgroundOverlayGradientBrush,

      /// <summary>
      /// Background for Backstage content area(tool overview)
      /// </summary>
      BackstageContentAreaBackgroundBrush,

      /// <summary>
      /// Common(light) brush highlight for main(application) content window brush.
      /// #ff8ac924 (PropertyGridButtonActiveForegroundColor) default
      /// Brush color for Navigation Widgets, default is equal to PropertyGridButtonActiveForegroundColor.
      /// </summary>
      MainApplicationContentWindowHighLightBrush,

      /// <summary>
      /// Background of the backstage is rendered using two gradient rectangles with a linear gradient brush starting
      /// from a half transparent black and going to a transparent brush at the right side of the backstage
      /// #66000000
      /// #00000000 ( 0, 100)(1650, 100)
      /// #00000000
      /// #66000000 (790, 100) ( 0, 100)
      /// </summary>
      DialogWindowBackgroundGradientBrush,

      /// <summary>
      /// Background rectangle is used to draw the background gradient for the button row.
      /// #33000000 ( 0, 0)(0, 150)
      /// #00000000
      /// #00000000
      /// #33000000 (0, 150) ( 0, 0)
      /// </summary>
      DialogWindowButtonRowBackgroundGradientBrush,
      /// <summary>
      /// The workspace is rendered using two overlapped rectangles which result in a gradient with four color stops.
      /// #ff9dc229 ( 0, 100) (250, 300)
      /// #ff8bc60b (150,   0) (400, 200)
      /// #ffcedfa0 (150,   0) (400, 200)
      /// #ffd3e1c2 ( 0, 100) (250, 300)
      /// </summary>
      ToolWindowBackgroundGradientBrush,

      /// <summary>
      /// The foreground brush for the toolwindow caption text.
      /// #ffffffff
      /// </summary>
      ToolWindowCaptionForegroundBrush,

      /// <summary>
      /// The foreground brush for the toolwindow caption text if it is active.
      /// #ff8ac924
      /// </summary>
      ToolWindowCaptionActiveForegroundBrush,

      /// <summary>
      /// The foreground brush for the window title text in the normal size state.
      /// </summary>
      WindowTitleBarCaptionNormalForegroundBrush,

      /// <summary>
      /// The foreground brush for the window title if it is in maximized size state.
      /// </summary>
      WindowTitleBarCaptionMaximizedForegroundBrush,

      /// <summary>
      /// The foreground brush for the menu text which is in the normal size state.
      /// </summary>
      WindowTitleBarMenuTextNormalForegroundBrush,

      /// <summary>
      /// The foreground brush for the menu text which is in the maximized size state.
      /// </summary>
      WindowTitleBarMenuTextMaximizedForegroundBrush,

      /// <summary>
      /// The foreground brush for the menu itemstext which is in the normal size state.
      /// </summary>
      WindowTitleBarMenuItemsTextNormalForegroundBrush,

      /// <summary>
      /// The foreground brush for the window buttons in the normal size state.
      /// </summary>
      WindowButtonNormalForegroundBrush,

      /// <summary>
      /// The foreground brush for the window buttons in the maximized size state.
      /// </summary>
      WindowButtonMaximizedForegroundBrush,

      /// <summary>
      /// The background brush for the window buttons in the normal size state if the button is active.
      /// </summary>
      WindowButtonActiveBackgroundBrush,

      /// <summary>
      /// The background brush for the window buttons in the maximized size state if the button is active.
      /// </summary>
      WindowButtonMaximizedActiveBackgroundBrush,

      /// <summary>
      /// The brush pattern which will be drawn as the background for the elements that are located
      /// inside the application content window.
      /// </summary>
      MainApplicationContentWindowDrawingBrush,

      /// <summary>
      /// The brush pattern which will be drawn as the background for the elements that are located
      /// behind the application content window.
      /// </summary>
      WorkspaceBackgroundDrawingBrush,

      /// <summary>
      /// The background brush for the project switch button.
      /// </summary>
      ProjectSwitchButtonBackgroundBrush,
      #endregion

      #region Message box
      /// <summary>
      /// Brush color for message box with message info icon type, applied as icon background and applied to dialogs
      /// as title background color, default is equal to ObjectifDarkGreenOpacity100 (HTML: #FF2a3f0c)
      /// Brush color for Navigation Widgets, default is equal to ObjectifDarkGreenOpacity100.
      /// </summary>
      MessageInfoColorBrush,

      /// <summary>
      /// Brush color for message box with message info icon type, applied as background to input fields to show that
      /// input is expected #FFBACA00 is used to for all light green colored elements.
      /// </summary>
      MessageInfoLightColorBrush,

      /// <summary>
      /// Brush color for use with information icons, default is equal to ObjectifMiddleGreenOpacity50.
      /// Brush color for Navigation Widgets, default is equal to ObjectifMiddleGreenOpacity50.
      /// </summary>
      InfoColorBrush,

      /// <summary>
      /// Brush color for message box with error icon type or disabled brush default is equal to  ObjectifWhiteOpacity50.
      /// </summary>
      ErrorColorBrush,

      /// <summary>
      /// Brush color for "Debug" elements/labels etc.
      /// #FFF01C36
      /// </summary>
      DebugColorBrush,

      /// <summary>
      /// Brush color for message box with warning icon type, default is equal to ObjectifSpecialRedOpacity100
      /// #FFD9FD8B is used for warning elements
      /// </summary>
      WarningColorBrush,

      /// <summary>
      /// Brush color for message box with warning icon type,default is equal to ObjectifRedOpacity100.
      /// </summary>
      ValidationErrorColorBrush,

      /// <summary>
      /// Diagonal stripes brush.
      /// Used in work area for projects which are locked
      /// and in property grid for read only properties.
      /// </summary>
      DiagonalStripesBrush,

      /// <summary>
      /// Diagonal stripes brush with 60% transparency
      /// </summary>
      DiagonalStripesBrush60,

      /// <summary>
      /// Diagonal stripes brush with 40% transparency
      /// </summary>
      DiagonalStripesBrush40,

      /// <summary>
      /// Diagonal stripes brush with 20% transparency
      /// </summary>
      DiagonalStripesBrush20,
      #endregion

      #region ToolBar
      /// <summary>
      /// Color brush for tool bar button background.
      /// #ff434742 (ObjectifWhiteOpacity50) the background color of the toolbar buttons inside the toolbar.
      /// </summary>
      ToolbarButtonNormalStateBackgroundBrush,

      /// <summary>
      /// Color brush for tool bar button background hover state.
      /// #ff414390 (ObjectifWhiteOpacity75) when the background color of the toolbar buttons turn colorful on hover.
      /// </summary>
      ToolbarButtonHoverStateBackgroundBrush,

      /// <summary>
      /// Color brush for tool bar button background pressed state.
      /// #ff414390 (ObjectifWhiteOpacity75) when the toolbar button has been clicked.
      /// </summary>
      ToolbarButtonPressedStateBackgroundBrush,

      /// <summary>
      /// Color brush for tool bar button background checked state.
      /// #ff414390 (ObjectifWhiteOpacity75) when the background color of the toolbar buttons turns colorful on hover.
      /// </summary>
      ToolbarButtonCheckedStateBackgroundBrush,

      /// <summary>
      /// Color brush for tool bar button background active state.
      /// #ff414390 (ObjectifWhiteOpacity75)
      /// </summary>
      ToolbarButtonActiveStateBackgroundBrush,

      /// <summary>
      /// Common(light) brush for default icon first foreground color.
      /// </summary>
      DefaultToolbarIconFirstForegroundColorBrush,

      /// <summary>
      /// Common(light) brush for default icon second foreground color.
      /// </summary>
      DefaultToolbarIconSecondForegroundColorBrush,
      #endregion

      #region CheckBoxes
      /// <summary>
      /// Common brush for the foreground of a checkbox(light) element.
      /// </summary>
      CheckBoxForegroundBrush,

      /// <summary>
      /// Common brush for the background of a checkbox(light) element.
      /// </summary>
      CheckBoxBackgroundBrush,

      /// <summary>
      /// Common brush for the shadows border of a checkbox(light) element.
      /// </summary>
      CheckBoxInnerShadowBorderBrush,

      /// <summary>
      /// Common brush for the highlight border of a checkbox(light) element.
      /// </summary>
      CheckBoxInnerHighlightBorderBrush,

      /// <summary>
      /// Common brush for the border of a checkbox(light) element.
      /// </summary>
      CheckBoxBorderBrush,

      /// <summary>
      /// Common brush for the foreground of a checkbox(light) element.
      /// </summary>
      GreenCheckBoxForegroundBrush,

      /// <summary>
      /// Common brush for the foreground of a checkbox(light) element.
      /// </summary>
      BlueCheckBoxForegroundBrush,

      /// <summary>
      /// Common brush for the foreground of a checkbox(light) element.
      /// </summary>
      GrayCheckBoxForegroundBrush,
      #endregion

      #region Backstage
      /// <summary>
      /// Common brush for a button's default foreground.
      /// </summary>
      BackstageButtonNormalForegroundBrush,

      /// <summary>
      /// Common brush for a button's inactive state foreground.
      /// </summary>
      BackstageButtonInactiveBrush,

      /// <summary>
      /// Common brush for a button's active state foreground.
      /// </summary>
      BackstageButtonActiveBrush,

      /// <summary>
      /// Common brush for a button's hover state foreground.
      /// </summary>
      BackstageButtonHoverBrush,

      /// <summary>
      /// Common brush for a button's pressed state foreground.
      /// </summary>
      BackstageButtonPressedBrush,

      /// <summary>
      /// The foreground brush for selected cells, rows or cards.
      /// </summary>
      MenuItemSelectionFillBrush,

      /// <summary>
      /// The default brush for a background of a drop down element when not hovered.
      /// </summary>
      DefaultItemHoverBackgroundBrush,

      /// <summary>
      /// The default brush for a background of a drop down element when active (hovered).
      /// </summary>
      DefaultItemActiveBackgroundBrush,

      /// <summary>
      /// The default menu item brush if it is pressed.
      /// </summary>
      MenuItemPressedFillBrush,

      /// <summary>
      /// The default brush for a background of a drop down element.
      /// </summary>
      DefaultDropDownBackgroundBrush,

      /// <summary>
      /// The default brush for a border of a drop down element.
      /// </summary>
      DefaultDropDownBorderBrush,
      #endregion

      #region Common
      /// <summary>
      /// Common(light) brush for check boxes foreground.
      /// #FFd6d6d6 (ObjectifWhiteOpacity82)
      /// </summary>
      LightCheckBoxForegroundBrush,

      /// <summary>
      /// Common(light) brush for check boxes background.
      /// #FF757575 (ObjectifMediumDarkGrayOpacity100)
      /// </summary>
      LightCheckBoxBackgroundBrush,

      /// <summary>
      /// Common(light) brush for check boxes border.
      /// #FFFFFFFF (ObjectifWhiteOpacity100)
      /// </summary>
      LightCheckBoxBorderBrush,

      /// <summary>
      /// Common(light) brush for text fields foreground.
      /// </summary>
      LightTextNormalForegroundBrush,

      /// <summary>
      /// Common brush for the background of an element which is never available.
      /// #FFCCCCCC
      /// </summary>
      IsNotAvailableBackgroundColorBrush,

      /// <summary>
      /// Common brush for the background of an element which is always available.
      /// #33000000 (80% white overlay)
      /// </summary>
      IsAvailableBackgroundColorBrush,

      /// <summary>
      /// Common brush for the background of an element which holds an currently doing operation.
      /// #FFCCCCCC
      /// </summary>
      WorkingBackgroundColorBrush,

      /// <summary>
      /// Common brush for the background of an element which holds an failed operation.
      /// </summary>
      FailedBackgroundColorBrush,

      /// <summary>
      /// Common brush for the background of an element which holds an successfull operation.
      /// #FFCCCCCC
      /// </summary>
      SucceededBackgroundColorBrush,

      /// <summary>
      /// Common brush for the background of an element which holds an rolled back operation.
      /// #FF00FF00
      /// </summary>
      RolledBackBackgroundColorBrush,

      /// <summary>
      /// Common brush for the background of an element which holds an ended operation.
      /// #FF00FF00
      /// </summary>
      CanceledBackgroundColorBrush,

      /// <summary>
      /// Common brush for added colors from diff manager.
      /// </summary>
      DiffControlAddedColorBrush,

      /// <summary>
      /// Common brush for changed colors from diff managger.
      /// </summary>
      DiffControlChangedColorBrush,

      /// <summary>
      /// Common brush for child changed from diff managger.
      /// </summary>
      DiffControlChildChangedColorBrush,

      /// <summary>
      /// Common brush for inactive colors from diff managger.
      /// </summary>
      DiffControlInactiveColorBrush,

      /// <summary>
      /// Common brush for removed colors from diff managger.
      /// </summary>
      DiffControlRemovedColorBrush,

      /// <summary>
      /// Link brush
      /// </summary>
      LinkForegroundColorBrush,

      /// <summary>
      /// Warning colors.
      /// #FFDDDC9D
      /// </summary>
      WarningBackgroundColorBrush,

      /// <summary>
      /// AI purple brush.
      /// </summary>
      AiPurpleColorBrush,

      /// <summary>
      /// Generic select background color.
      /// </summary>
      ModernSelectBackgroundColorBrush,

      /// <summary>
      /// Generic select background color.
      /// </summary>
      ModernSelectBackgroundAlpha50ColorBrush,

      /// <summary>
      /// Generic select foreground color.
      /// </summary>
      ModernSelectForegroundColorBrush,

      /// <summary>
      /// Generic hover background color.
      /// </summary>
      ModernHoverBackgroundColorBrush,

      /// <summary>
      /// Generic hover background alpha color.
      /// </summary>
      ModernHoverBackgroundAlphaColorBrush,

      /// <summary>
      /// Color brush for primary text in select lists.
      /// </summary>
      ModernTextSelectColorBrush,

      /// <summary>
      /// Color brush for secondary text in select lists.
      /// </summary>
      ModernTextSelectColor2Brush,

      /// <summary>
      /// Common brush for the off white brush
      /// </summary>
      OffWhiteColorBrush,

      /// <summary>
      /// Common(medium) brush for light medium grey
      /// </summary>
      ModernLightMediumGreyColorBrush,

      /// <summary>
      /// Common(medium) brush for light medium grey
      /// </summary>
      ModernLightMediumGrey2ColorBrush,
      #endregion
    }
    #endregion

    #region properties
    #region TextColors
    /// <summary>
    /// Gets the TextNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextNormalForegroundBrush
    {
      // Each read of this getter returns a new ComponentResourceKey instance. Lookups still
      // succeed because ComponentResourceKey compares equal by TypeInTargetAssembly and
      // ResourceId, not by reference. So caching the key or creating it per call gives the same
      // result.
      get
      {
        // The key pairs typeof(Brushes) with the enum member as ResourceId. Both parts must match
        // the key the brush dictionary registers, or resource lookup finds nothing. Changing
        // either part here moves this property onto a different resource.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightTextNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightTextNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightTextNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the TextDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the TextActiveForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextActiveForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextActiveForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the TextBlueForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextBlueForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextBlueForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the LabelNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LabelNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LabelNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LabelDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LabelDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LabelDisabledForegroundBrush);
      }
    }
    #endregion

    #region Color brushes
    /// <summary>
    /// Gets the WhiteColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WhiteColorBrush
    {
      get
      {
        // Every key property in this class follows the same pattern: owner type Brushes plus one
        // BrushKeys member. The owner type ties the key to the assembly that defines Brushes, so
        // the brush has to be supplied for that assembly's keys.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WhiteColorBrush);
      }
    }

    /// <summary>
    /// Gets the WhiteColorAlpha75Brush
    /// </summary>
    public static System.Windows.ComponentResourceKey WhiteColorAlpha75Brush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WhiteColorAlpha75Brush);
      }
    }

    /// <summary>
    /// Gets the LighterGrayOneColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LighterGrayOneColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LighterGrayOneColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightGrayOneColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightGrayOneColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightGrayOneColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightGrayTwoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightGrayTwoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightGrayTwoColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightGrayThreeColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightGrayThreeColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightGrayThreeColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightGrayFourColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightGrayFourColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightGrayFourColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayOneColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayOneColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayOneColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayTwoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayTwoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayTwoColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayTwoAlpha50ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayTwoAlpha50ColorBrush
    {
      get
      {
        // This key uses MediumGrayTwoAlpha50ColorBrush, not the MediumtGrayTwoAlpha50ColorBrush
        // member. The two enum members are distinct ResourceIds, so they never resolve to the same
        // entry.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayTwoAlpha50ColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayThreeColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayThreeColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayThreeColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayThreeAlpha50ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayThreeAlpha50ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayThreeAlpha50ColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayFourColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayFourColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayFourColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayOneColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayOneColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayOneColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayTwoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayTwoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayTwoColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayThreeColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayThreeColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayThreeColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayFourColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayFourColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayFourColorBrush);
      }
    }

    /// <summary>
    /// Gets the BlackColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BlackColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BlackColorBrush);
      }
    }

    /// <summary>
    /// Gets the TodoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TodoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TodoColorBrush);
      }
    }

    /// <summary>
    /// Gets the TooltipBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TooltipBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TooltipBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageBackgroundGradientBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageBackgroundGradientBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageBackgroundGradientBrush);
      }
    }

    /// <summary>
    /// Gets the HoleRasterBackgroundPatternBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HoleRasterBackgroundPatternBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HoleRasterBackgroundPatternBrush);
      }
    }

    /// <summary>
    /// Gets the TaskBarInnerDropShadowBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TaskBarInnerDropShadowBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TaskBarInnerDropShadowBrush);
      }
    }

    /// <summary>
    /// Gets the UiBackgroundStructureBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey UiBackgroundStructureBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UiBackgroundStructureBrush);
      }
    }

    /// <summary>
    /// Gets the UiLightBackgroundStructureBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey UiLightBackgroundStructureBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.UiLightBackgroundStructureBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageMenuBackgroundGradientBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageMenuBackgroundGradientBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageMenuBackgroundGradientBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageTitleBarDropShadowBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageTitleBarDropShadowBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageTitleBarDropShadowBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageMenuInnerDropShadowBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageMenuInnerDropShadowBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageMenuInnerDropShadowBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageDialogButtonsBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageDialogButtonsBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageDialogButtonsBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the AlternatingOneColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey AlternatingOneColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AlternatingOneColorBrush);
      }
    }

    /// <summary>
    /// Gets the AlternatingTwoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey AlternatingTwoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AlternatingTwoColorBrush);
      }
    }

    /// <summary>
    /// Gets the NewRowColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey NewRowColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.NewRowColorBrush);
      }
    }

    /// <summary>
    /// Gets the AddNewRecordColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey AddNewRecordColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AddNewRecordColorBrush);
      }
    }

    /// <summary>
    /// Gets the TransparentColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TransparentColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TransparentColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightGrayOneAlpha50ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightGrayOneAlpha50ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightGrayOneAlpha50ColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightGrayThreeAlpha58ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightGrayThreeAlpha58ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightGrayThreeAlpha58ColorBrush);
      }
    }

    /// <summary>
    /// Gets the MediumGrayOneAlpha75ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MediumGrayOneAlpha75ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MediumGrayOneAlpha75ColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayThreeAlpha65ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayThreeAlpha65ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayThreeAlpha65ColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayFourAlpha50ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayFourAlpha50ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayFourAlpha50ColorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkGrayFourAlpha25ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkGrayFourAlpha25ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkGrayFourAlpha25ColorBrush);
      }
    }

    /// <summary>
    /// Common brush for focused.
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultFocusColorBrush
    {
      get
      {
        // The enum summary for DefaultFocusColorBrush lists many tint values. Only the key is
        // built here; the colour itself comes from whatever the dictionary registers under this
        // key.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultFocusColorBrush);
      }
    }

    /// <summary>
    /// Common brush for unfocused.
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultUnfocusColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultUnfocusColorBrush);
      }
    }

    /// <summary>
    /// Common brush for dock manager splitter bars.
    /// </summary>
    public static System.Windows.ComponentResourceKey DockManagerSplitterBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DockManagerSplitterBrush);
      }
    }
    #endregion

    #region Button colors

    /// <summary>
    /// Gets the LightButtonNormalOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonNormalOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonNormalOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonNormalInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonNormalInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonNormalInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonNormalAdornerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonNormalAdornerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonNormalAdornerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonDefaultOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonDefaultOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonDefaultOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonDefaultGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonDefaultGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonDefaultGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonFocusOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonFocusOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonFocusOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonHoverGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonHoverGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonHoverGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonPressedDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonPressedDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonPressedDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonPressedInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonPressedInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonPressedInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonDisabledOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonDisabledOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonDisabledOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonDisabledInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonDisabledInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonDisabledInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightButtonReflexBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightButtonReflexBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightButtonReflexBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonNormalOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonNormalOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonNormalOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonNormalInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonNormalInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonNormalInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonNormalAdornerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonNormalAdornerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonNormalAdornerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonDefaultOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonDefaultOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonDefaultOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonDefaultGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonDefaultGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonDefaultGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonFocusOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonFocusOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonFocusOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonHoverGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonHoverGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonHoverGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonPressedDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonPressedDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonPressedDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonPressedInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonPressedInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonPressedInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonDisabledOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonDisabledOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonDisabledOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonDisabledInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonDisabledInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonDisabledInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonNormalEngravedBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonNormalEngravedBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonNormalEngravedBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkButtonReflexBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkButtonReflexBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkButtonReflexBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonNormalOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonNormalOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonNormalOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonNormalInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonNormalInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonNormalInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonNormalAdornerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonNormalAdornerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonNormalAdornerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemtButtonFocusOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemtButtonFocusOuterBorderBrush
    {
      // BackstageSystemtButtonFocusOuterBorderBrush and BackstageSystemButtonFocusOuterBorderBrush
      // are two separate enum members. They therefore produce two unequal keys, and each needs its
      // own dictionary entry.
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemtButtonFocusOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonDefaultOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonDefaultOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonDefaultOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonDefaultBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonDefaultBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonDefaultBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonFocusOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonFocusOuterBorderBrush
    {
      get
      {
        // This is the second of the two backstage system focus-border keys. It does not share an
        // entry with the key built further up.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonFocusOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonHoverBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonHoverBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonHoverBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonPressedBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonPressedBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonPressedBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonPressedInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonPressedInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonPressedInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonDisabledOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonDisabledOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonDisabledOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonDisabledInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonDisabledInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonDisabledInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonNormalEngravedBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonNormalEngravedBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonNormalEngravedBorderBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageSystemButtonReflexBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageSystemButtonReflexBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageSystemButtonReflexBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxNormalOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxNormalOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxNormalOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxNormalInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxNormalInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxNormalInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxNormalAdornerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxNormalAdornerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxNormalAdornerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxDefaultOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxDefaultOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxDefaultOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxDefaultGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxDefaultGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxDefaultGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxFocusOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxFocusOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxFocusOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxHoverGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxHoverGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxHoverGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxPressedDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxPressedDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxPressedDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxPressedInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxPressedInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxPressedInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxDisabledOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxDisabledOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxDisabledOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxDisabledInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxDisabledInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxDisabledInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxReflexBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxReflexBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxReflexBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightComboBoxNormalPopUpBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightComboBoxNormalPopUpBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightComboBoxNormalPopUpBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalAdornerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalAdornerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalAdornerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxDefaultOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxDefaultOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxDefaultOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxDefaultGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxDefaultGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxDefaultGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxFocusOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxFocusOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxFocusOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxHoverGlowDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxHoverGlowDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxHoverGlowDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxPressedDecoratorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxPressedDecoratorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxPressedDecoratorBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxPressedInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxPressedInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxPressedInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxDisabledOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxDisabledOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxDisabledOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxDisabledInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxDisabledInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxDisabledInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxReflexBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxReflexBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxReflexBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalPopUpBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalPopUpBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalPopUpBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DarkComboBoxNormalEngravedBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DarkComboBoxNormalEngravedBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DarkComboBoxNormalEngravedBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewBackgroundBrush
    {
      get
      {
        // TreeViewBackgroundBrush is declared after TreeViewBorderBrush in the enum but read first
        // here. Property order has no effect, because each key is built from its member name, not
        // its position.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewInnerShadowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewInnerShadowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewInnerShadowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewInnerHighlightBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewInnerHighlightBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewInnerHighlightBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewHighLightBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewHighLightBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewHighLightBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeListViewHighLightBorderColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeListViewHighLightBorderColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeListViewHighLightBorderColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemDefaultForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemDefaultForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemDefaultForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemDefaultBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemDefaultBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemDefaultBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemHoverForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemHoverForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemHoverForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemHoverBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemHoverBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemHoverBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemSelectedForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemSelectedForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemSelectedForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemPressedBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemPressedBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemPressedBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemPressedForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemPressedForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemPressedForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemPressedOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemPressedOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemPressedOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemSelectedBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemSelectedBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemSelectedBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the BaseTreeItemViewIconDefaultFillBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BaseTreeItemViewIconDefaultFillBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BaseTreeItemViewIconDefaultFillBrush);
      }
    }

    /// <summary>
    /// Gets the BaseTreeViewItemIconActiveFillBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BaseTreeViewItemIconActiveFillBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BaseTreeViewItemIconActiveFillBrush);
      }
    }

    /// <summary>
    /// Gets the DropSplitterActiveColorbrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DropSplitterActiveColorbrush
    {
      get
      {
        // DropSplitterActiveColorbrush ends in lowercase "brush". Enum names are case-sensitive,
        // so this spelling is part of the key's identity.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DropSplitterActiveColorbrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemDisabledForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemDisabledForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemDisabledForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TreeViewItemDisabledBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TreeViewItemDisabledBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TreeViewItemDisabledBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultListViewHighLightForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultListViewHighLightForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultListViewHighLightForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultListViewHighLightBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultListViewHighLightBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultListViewHighLightBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultListViewSelectedForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultListViewSelectedForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultListViewSelectedForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultListViewSelectedBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultListViewSelectedBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultListViewSelectedBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultListViewInactiveForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultListViewInactiveForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultListViewInactiveForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultListViewInactiveBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultListViewInactiveBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultListViewInactiveBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarThumbDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarThumbDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarThumbDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarRepeatButtonDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarRepeatButtonDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarRepeatButtonDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarTrackDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarTrackDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarTrackDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarThumbActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarThumbActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarThumbActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarRepeatButtonActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarRepeatButtonActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarRepeatButtonActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the GenericScrollBarTrackActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GenericScrollBarTrackActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GenericScrollBarTrackActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarThumbDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarThumbDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarThumbDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarRepeatButtonDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarRepeatButtonDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarRepeatButtonDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarTrackDefaultColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarTrackDefaultColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarTrackDefaultColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarThumbActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarThumbActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarThumbActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarRepeatButtonActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarRepeatButtonActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarRepeatButtonActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the LightScrollBarTrackActiveColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightScrollBarTrackActiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightScrollBarTrackActiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the TabControlNormalBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabControlNormalBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabControlNormalBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TabControlNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabControlNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabControlNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabControlContentBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabControlContentBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabControlContentBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabControlInnerShadowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabControlInnerShadowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabControlInnerShadowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TabControlInnerHighlightBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabControlInnerHighlightBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabControlInnerHighlightBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemSelectedBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemSelectedBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemSelectedBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemSelectedBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemSelectedBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemSelectedBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemSelectedForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemSelectedForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemSelectedForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemHotBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemHotBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemHotBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemHotBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemHotBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemHotBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemHotForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemHotForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemHotForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemDisabledBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemDisabledBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemDisabledBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TabItemDisabledBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TabItemDisabledBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TabItemDisabledBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TextBoxBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextBoxBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextBoxBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TextBoxInnerShadowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextBoxInnerShadowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextBoxInnerShadowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TextBoxInnerHighlightBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextBoxInnerHighlightBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextBoxInnerHighlightBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TextBoxBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextBoxBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextBoxBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the MultilineTextBoxBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MultilineTextBoxBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MultilineTextBoxBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the TextBoxDisabledBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TextBoxDisabledBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TextBoxDisabledBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the GroupBoxBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GroupBoxBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GroupBoxBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the GroupBoxHeaderBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GroupBoxHeaderBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GroupBoxHeaderBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the GroupBoxHeaderBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GroupBoxHeaderBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GroupBoxHeaderBorderBrush);
      }
    }

    /// <summary>
    /// Gets the GroupBoxOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GroupBoxOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GroupBoxOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the GroupBoxInnerShadowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GroupBoxInnerShadowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GroupBoxInnerShadowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the GroupBoxInnerHighlightBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GroupBoxInnerHighlightBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GroupBoxInnerHighlightBorderBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxNormalBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxNormalBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxNormalBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxNormalOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxNormalOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxNormalOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxNormalInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxNormalInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxNormalInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxHoverBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxHoverBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxHoverBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxDisabledOuterBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxDisabledOuterBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxDisabledOuterBorderBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxDisabledInnerBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxDisabledInnerBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxDisabledInnerBorderBrush);
      }
    }

    /// <summary>
    /// Gets the HighlightBoxDisabledForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey HighlightBoxDisabledForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.HighlightBoxDisabledForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorDisabledColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorDisabledColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorDisabledColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorNeutralGrayColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorNeutralGrayColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorNeutralGrayColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorDarkGrayColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorDarkGrayColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorDarkGrayColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorWhiteColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorWhiteColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorWhiteColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorCreateColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorCreateColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorCreateColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorEditColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorEditColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorEditColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorOpenColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorOpenColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorOpenColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorDeleteColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorDeleteColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorDeleteColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorGotoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorGotoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorGotoColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorHistoryColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorHistoryColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorHistoryColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorRevisionColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorRevisionColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorRevisionColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorPropertiesColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorPropertiesColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorPropertiesColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorReferenceColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorReferenceColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorReferenceColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorAiColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorAiColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorAiColorBrush);
      }
    }

    /// <summary>
    /// Gets the ActionIndicatorGlyphForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ActionIndicatorGlyphForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ActionIndicatorGlyphForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the IconBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IconBackgroundColorBrush
    {
      get
      {
        // IconBackground keys take their members from the undocumented group in the action
        // indicator region of the enum.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IconBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the IconBackgroundAlpha50ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IconBackgroundAlpha50ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IconBackgroundAlpha50ColorBrush);
      }
    }

    /// <summary>
    /// Gets the IconBackgroundAlpha20ColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IconBackgroundAlpha20ColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IconBackgroundAlpha20ColorBrush);
      }
    }

    /// <summary>
    /// Gets the IxteVoRedColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IxteVoRedColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IxteVoRedColorBrush);
      }
    }

    /// <summary>
    /// Gets the IxteVoGreyColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IxteVoGreyColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IxteVoGreyColorBrush);
      }
    }

    /// <summary>
    /// Gets the MainWindowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MainWindowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MainWindowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the MainWindowBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MainWindowBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MainWindowBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DialogWindowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DialogWindowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DialogWindowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the DialogWindowBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DialogWindowBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DialogWindowBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DialogWindowButtonsBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DialogWindowButtonsBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DialogWindowButtonsBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the NormalTitleBarBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey NormalTitleBarBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.NormalTitleBarBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the MaximizedTitleBarBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MaximizedTitleBarBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MaximizedTitleBarBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the TitleBarShadowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TitleBarShadowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TitleBarShadowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the TitleBarHighlightBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey TitleBarHighlightBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.TitleBarHighlightBorderBrush);
      }
    }

    /// <summary>
    /// Gets the GripAreaBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GripAreaBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GripAreaBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageBackgroundSolidColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageBackgroundSolidColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageBackgroundSolidColorBrush);
      }
    }

    /// <summary>
    /// Gets the WorkspaceBackgroundSolidColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WorkspaceBackgroundSolidColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WorkspaceBackgroundSolidColorBrush);
      }
    }

    /// <summary>
    /// Gets the WorkspaceBackgroundOverlayGradientBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WorkspaceBackgroundOverlayGradientBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WorkspaceBackgroundOverlayGradientBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageContentAreaBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageContentAreaBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageContentAreaBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the MainApplicationContentWindowHighLightBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MainApplicationContentWindowHighLightBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MainApplicationContentWindowHighLightBrush);
      }
    }

    /// <summary>
    /// Gets the DialogWindowBackgroundGradientBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DialogWindowBackgroundGradientBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DialogWindowBackgroundGradientBrush);
      }
    }

    /// <summary>
    /// Gets the DialogWindowButtonRowBackgroundGradientBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DialogWindowButtonRowBackgroundGradientBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DialogWindowButtonRowBackgroundGradientBrush);
      }
    }

    /// <summary>
    /// Gets the ToolWindowBackgroundGradientBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolWindowBackgroundGradientBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolWindowBackgroundGradientBrush);
      }
    }

    /// <summary>
    /// Gets the ToolWindowCaptionForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolWindowCaptionForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolWindowCaptionForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the ToolWindowCaptionActiveForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolWindowCaptionActiveForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolWindowCaptionActiveForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowTitleBarCaptionNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowTitleBarCaptionNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowTitleBarCaptionNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowTitleBarCaptionMaximizedForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowTitleBarCaptionMaximizedForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowTitleBarCaptionMaximizedForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowTitleBarMenuTextNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowTitleBarMenuTextNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowTitleBarMenuTextNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowTitleBarMenuTextMaximizedForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowTitleBarMenuTextMaximizedForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowTitleBarMenuTextMaximizedForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowTitleBarMenuItemsTextNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowTitleBarMenuItemsTextNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowTitleBarMenuItemsTextNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowButtonNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowButtonNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowButtonNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowButtonMaximizedForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowButtonMaximizedForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowButtonMaximizedForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowButtonActiveBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowButtonActiveBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowButtonActiveBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the WindowButtonMaximizedActiveBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WindowButtonMaximizedActiveBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WindowButtonMaximizedActiveBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the MainApplicationContentWindowDrawingBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MainApplicationContentWindowDrawingBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MainApplicationContentWindowDrawingBrush);
      }
    }

    /// <summary>
    /// Gets the WorkspaceBackgroundDrawingBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WorkspaceBackgroundDrawingBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WorkspaceBackgroundDrawingBrush);
      }
    }

    /// <summary>
    /// Gets the ProjectSwitchButtonBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ProjectSwitchButtonBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ProjectSwitchButtonBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the MessageInfoColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MessageInfoColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MessageInfoColorBrush);
      }
    }

    /// <summary>
    /// Gets the MessageInfoLightColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MessageInfoLightColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MessageInfoLightColorBrush);
      }
    }

    /// <summary>
    /// Gets the ErrorColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ErrorColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ErrorColorBrush);
      }
    }

    /// <summary>
    /// Gets the DebugColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DebugColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DebugColorBrush);
      }
    }

    /// <summary>
    /// Gets the WarningColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WarningColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WarningColorBrush);
      }
    }

    /// <summary>
    /// Gets the ValidationErrorColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ValidationErrorColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ValidationErrorColorBrush);
      }
    }

    /// <summary>
    /// Gets the DiagonalStripesBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DiagonalStripesBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiagonalStripesBrush);
      }
    }

    /// <summary>
    /// Gets the DiagonalStripesBrush60
    /// </summary>
    public static System.Windows.ComponentResourceKey DiagonalStripesBrush60
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiagonalStripesBrush60);
      }
    }

    /// <summary>
    /// Gets the DiagonalStripesBrush40
    /// </summary>
    public static System.Windows.ComponentResourceKey DiagonalStripesBrush40
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiagonalStripesBrush40);
      }
    }

    /// <summary>
    /// Gets the DiagonalStripesBrush20
    /// </summary>
    public static System.Windows.ComponentResourceKey DiagonalStripesBrush20
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiagonalStripesBrush20);
      }
    }

    /// <summary>
    /// Gets the ToolbarButtonNormalStateBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolbarButtonNormalStateBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolbarButtonNormalStateBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the ToolbarButtonHoverStateBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolbarButtonHoverStateBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolbarButtonHoverStateBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the ToolbarButtonPressedStateBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolbarButtonPressedStateBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolbarButtonPressedStateBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the ToolbarButtonCheckedStateBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolbarButtonCheckedStateBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolbarButtonCheckedStateBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the ToolbarButtonActiveStateBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey ToolbarButtonActiveStateBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ToolbarButtonActiveStateBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultToolbarIconFirstForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultToolbarIconFirstForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultToolbarIconFirstForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultToolbarIconSecondForegroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultToolbarIconSecondForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultToolbarIconSecondForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the CheckBoxForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey CheckBoxForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CheckBoxForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the CheckBoxBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey CheckBoxBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CheckBoxBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the CheckBoxBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey CheckBoxBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CheckBoxBorderBrush);
      }
    }

    /// <summary>
    /// Gets the CheckBoxInnerShadowBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey CheckBoxInnerShadowBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CheckBoxInnerShadowBorderBrush);
      }
    }

    /// <summary>
    /// Gets the CheckBoxInnerHighlightBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey CheckBoxInnerHighlightBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CheckBoxInnerHighlightBorderBrush);
      }
    }

    /// <summary>
    /// Gets the GreenCheckBoxForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GreenCheckBoxForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GreenCheckBoxForegroundBrush);
      }
    }

    /// <summary>
    /// Brush Foreground of a checkbox in blue.
    /// </summary>
    public static ComponentResourceKey BlueCheckBoxForegroundBrush
    {
      // This property is declared with the short type name ComponentResourceKey through the
      // System.Windows using. It is the same type as the fully qualified declarations elsewhere.
      get
      {
        // The blue checkbox foreground is a separate key from the green and gray variants, so each
        // colour resolves independently.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BlueCheckBoxForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the GrayCheckBoxForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey GrayCheckBoxForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.GrayCheckBoxForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageButtonNormalForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageButtonNormalForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageButtonNormalForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageButtonInactiveBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageButtonInactiveBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageButtonInactiveBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageButtonActiveBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageButtonActiveBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageButtonActiveBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageButtonHoverBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageButtonHoverBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageButtonHoverBrush);
      }
    }

    /// <summary>
    /// Gets the BackstageButtonPressedBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey BackstageButtonPressedBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.BackstageButtonPressedBrush);
      }
    }

    /// <summary>
    /// Gets the MenuItemPressedFillBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MenuItemPressedFillBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MenuItemPressedFillBrush);
      }
    }

    /// <summary>
    /// Gets the MenuItemSelectionFillBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey MenuItemSelectionFillBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.MenuItemSelectionFillBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultItemHoverBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultItemHoverBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultItemHoverBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultItemActiveBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultItemActiveBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultItemActiveBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultDropDownBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultDropDownBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultDropDownBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the DefaultDropDownBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey DefaultDropDownBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DefaultDropDownBorderBrush);
      }
    }

    /// <summary>
    /// Gets the LightCheckBoxForegroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightCheckBoxForegroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightCheckBoxForegroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightCheckBoxBackgroundBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightCheckBoxBackgroundBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightCheckBoxBackgroundBrush);
      }
    }

    /// <summary>
    /// Gets the LightCheckBoxBorderBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey LightCheckBoxBorderBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LightCheckBoxBorderBrush);
      }
    }

    /// <summary>
    /// Gets the IsNotAvailableBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IsNotAvailableBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IsNotAvailableBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the IsAvailableBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey IsAvailableBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.IsAvailableBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the WorkingBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WorkingBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WorkingBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the FailedBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey FailedBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.FailedBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the SucceededBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey SucceededBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.SucceededBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the WarningBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey WarningBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.WarningBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the RolledBackBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey RolledBackBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.RolledBackBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the CanceledBackgroundColorBrush
    /// </summary>
    public static System.Windows.ComponentResourceKey CanceledBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.CanceledBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the DiffControlAddedColorBrush
    /// </summary>
    public static object DiffControlAddedColorBrush
    {
      // From here on the properties are typed as object, though they still return a
      // ComponentResourceKey. Code that needs ComponentResourceKey members must cast. XAML
      // {DynamicResource} and {StaticResource} lookups accept the object as it is.
      get
      {
        // The diff keys (added, changed, child changed, inactive, removed) are five distinct
        // ResourceIds. A diff view that maps states to brushes needs all five entries present.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiffControlAddedColorBrush);
      }
    }

    /// <summary>
    /// Gets the DiffControlChangedColorBrush
    /// </summary>
    public static object DiffControlChangedColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiffControlChangedColorBrush);
      }
    }

    /// <summary>
    /// Gets the DiffControlChildChangedColorBrush
    /// </summary>
    public static object DiffControlChildChangedColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiffControlChildChangedColorBrush);
      }
    }

    /// <summary>
    /// Gets the DiffControlInactiveColorBrush
    /// </summary>
    public static object DiffControlInactiveColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiffControlInactiveColorBrush);
      }
    }

    /// <summary>
    /// Gets the DiffControlRemovedColorBrush
    /// </summary>
    public static object DiffControlRemovedColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.DiffControlRemovedColorBrush);
      }
    }

    /// <summary>
    /// Gets the LinkForegroundColorBrush
    /// </summary>
    public static object LinkForegroundColorBrush
    {
      get
      {
        // This key is typed as object, like the other keys from the diff keys onward. It compares
        // equal to any ComponentResourceKey built from the same owner type and member.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.LinkForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the AiPurpleColorBrush
    /// </summary>
    public static object AiPurpleColorBrush
    {
      get
      {
        // This key is built from AiPurpleColorBrush. ActionIndicatorAiColorBrush is a different
        // enum member, so the two keys never share a dictionary entry.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.AiPurpleColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernSelectBackgroundColorBrush
    /// </summary>
    public static object ModernSelectBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernSelectBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernSelectBackgroundAlpha50ColorBrush
    /// </summary>
    public static object ModernSelectBackgroundAlpha50ColorBrush
    {
      get
      {
        // The Alpha50 variant is its own enum member, so it is not derived from
        // ModernSelectBackgroundColorBrush at lookup time. Its translucency must be set on its own
        // dictionary entry.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernSelectBackgroundAlpha50ColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernSelectForegroundColorBrush
    /// </summary>
    public static object ModernSelectForegroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernSelectForegroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernHoverBackgroundColorBrush
    /// </summary>
    public static object ModernHoverBackgroundColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernHoverBackgroundColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernHoverBackgroundAlphaColorBrush
    /// </summary>
    public static object ModernHoverBackgroundAlphaColorBrush
    {
      get
      {
        // ModernHoverBackgroundAlphaColorBrush names no alpha value. The opacity lives only in the
        // brush registered under this key.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernHoverBackgroundAlphaColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernTextSelectColorBrush
    /// </summary>
    public static object ModernTextSelectColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernTextSelectColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernTextSelectColor2Brush
    /// </summary>
    public static object ModernTextSelectColor2Brush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernTextSelectColor2Brush);
      }
    }

    /// <summary>
    /// Gets the OffWhiteColorBrush
    /// </summary>
    public static object OffWhiteColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.OffWhiteColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernLightMediumGreyColorBrush
    /// </summary>
    public static object ModernLightMediumGreyColorBrush
    {
      get
      {
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernLightMediumGreyColorBrush);
      }
    }

    /// <summary>
    /// Gets the ModernLightMediumGrey2ColorBrush
    /// </summary>
    public static object ModernLightMediumGrey2ColorBrush
    {
      get
      {
        // The Grey2 key is independent of ModernLightMediumGreyColorBrush, even though the enum
        // documents both the same way.
        return new System.Windows.ComponentResourceKey(typeof(Brushes), Brushes.BrushKeys.ModernLightMediumGrey2ColorBrush);
      }
    }
    #endregion
    #endregion
  }
}
