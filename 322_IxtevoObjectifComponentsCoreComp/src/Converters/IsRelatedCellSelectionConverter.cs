/*
 * Maps a RelatedSelectionKind value to one of four brushes that highlight related cells:
 * relationship, scheduling, reference, or neutral for anything else. Each brush is a dependency
 * property whose default is a SolidColorBrush. That brush is built once from an application color
 * resource when the type is first used, so Application.Current and those resources must exist by
 * then. Deriving from FrameworkElement is what makes the brushes dependency properties. An
 * instance declared in XAML can therefore override them, while the shared Instance keeps the
 * resource defaults.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{

  /// <summary>
  /// converts the ISelectedRelatedCell.SelectionKind enum to color brushs.
  /// </summary>
  public class IsRelatedCellSelectionConverter : FrameworkElement, IValueConverter
  {
    /// <summary>
    /// Lokale //NeutralColor/ verwaltung
    /// </summary>
    static SolidColorBrush neutralSolidColorBrush = new SolidColorBrush((Color)Application.Current.TryFindResource(Colors.NeutralColor));

    /// <summary>
    /// Ändere das //NeutralColor///
    /// </summary>
    public Brush NeutralColorBrush
    {
      // Returns a value set on this instance, or else the neutral default built from the
      // application resource.
      get { return (Brush)GetValue(NeutralColorBrushProperty); }
      set { SetValue(NeutralColorBrushProperty, value); }
    }

    /// <summary>
    /// Lokale //NeutralColor/ initiierung
    /// </summary>
    public static readonly DependencyProperty NeutralColorBrushProperty = DependencyProperty.Register("NeutralColorBrush", typeof(Brush), typeof(IsRelatedCellSelectionConverter), new UIPropertyMetadata(neutralSolidColorBrush));



    /// <summary>
    /// Lokale //RelationshipColorBrush/ verwaltung
    /// </summary>
    static SolidColorBrush relationColorBrushProperty = new SolidColorBrush((Color)Application.Current.TryFindResource(Colors.RelationshipHighlightColor));

    /// <summary>
    /// Ändere das //RelationshipColorBrush///
    /// </summary>
    public Brush RelationColorBrush
    {
      // Returns a value set on this instance, or else the relationship default built from the
      // application resource.
      get { return (Brush)GetValue(RelationColorBrushProperty); }
      set { SetValue(RelationColorBrushProperty, value); }
    }

    /// <summary>
    /// Lokale //RelationshipColorBrush/ initiierung
    /// </summary>
    public static readonly DependencyProperty RelationColorBrushProperty = DependencyProperty.Register("RelationColorBrush", typeof(Brush), typeof(IsRelatedCellSelectionConverter), new UIPropertyMetadata(relationColorBrushProperty));



    /// <summary>
    /// Lokale //SchedulingColorBrush/ verwaltung
    /// </summary>
    static SolidColorBrush schedulingColorBrush = new SolidColorBrush((Color)Application.Current.TryFindResource(Colors.ScheduledHighlightColor));

    /// <summary>
    /// Ändere das //SchedulingColorBrush///
    /// </summary>
    public Brush SchedulingColorBrush
    {
      // Returns a value set on this instance, or else the scheduling default built from the
      // application resource.
      get { return (Brush)GetValue(SchedulingColorBrushProperty); }
      set { SetValue(SchedulingColorBrushProperty, value); }
    }

    /// <summary>
    /// Lokale //SchedulingBrush/ initiierung
    /// </summary>
    public static readonly DependencyProperty SchedulingColorBrushProperty = DependencyProperty.Register("SchedulingColorBrush", typeof(Brush), typeof(IsRelatedCellSelectionConverter), new UIPropertyMetadata(schedulingColorBrush));



    /// <summary>
    /// Lokale //ReferenceColorBrush/ verwaltung
    /// </summary>
    static SolidColorBrush referenceColorBrushhProperty = new SolidColorBrush((Color)Application.Current.TryFindResource(Colors.ReferenceHighlightColor));

    /// <summary>
    /// Ändere das //ReferenceColorBrush///
    /// </summary>
    public Brush ReferenceColorBrush
    {
      // Backed by ReferenceColorBrushhProperty, which is registered under the name
      // ReferenceColorBrush.
      get { return (Brush)GetValue(ReferenceColorBrushhProperty); }
      set { SetValue(ReferenceColorBrushhProperty, value); }
    }

    /// <summary>
    /// Lokale //ReferenceColorBrush/ initiierung
    /// </summary>
    public static readonly DependencyProperty ReferenceColorBrushhProperty = DependencyProperty.Register("ReferenceColorBrush", typeof(Brush), typeof(IsRelatedCellSelectionConverter), new UIPropertyMetadata(referenceColorBrushhProperty));



    /// <summary>
    /// Erstellt eine neue instanz
    /// </summary>
    public static IsRelatedCellSelectionConverter Instance =
        new IsRelatedCellSelectionConverter();

    //---------------------------------------------------------------------
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A missing value gets the neutral brush as it stands, whatever Brush type it is.
      if (value == null || value == DependencyProperty.UnsetValue)
      {
        return NeutralColorBrush;
      }

      // A value of any other type is treated as Default and gets the neutral brush; for example,
      // the string "Relationship" is not parsed.
      RelatedSelectionKind kind =
          value is RelatedSelectionKind ?
              (RelatedSelectionKind)value :
              RelatedSelectionKind.Default;

      // Each brush is cast with as SolidColorBrush, so a non-solid brush assigned in XAML comes
      // back as null.
      switch (kind)
      {
        case RelatedSelectionKind.Relationship:
          return RelationColorBrush as SolidColorBrush;
        case RelatedSelectionKind.Scheduling:
          return SchedulingColorBrush as SolidColorBrush;
        case RelatedSelectionKind.Reference:
          return ReferenceColorBrush as SolidColorBrush;
        default:
          // Covers Default and any kind without its own case.
          return NeutralColorBrush as SolidColorBrush;
      }
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
