using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.SignatureEditor.Highlighters
{
    /// <summary>
    /// Available types of text highlighting
    /// </summary>
    public enum EHighlightTypes
    {
        TextColor,
        Hilight
    }

    /// <summary>
    /// Abstract Base class for custom highlighting
    /// </summary>
    public abstract class Highlighter : DependencyObject
    {
        /// <summary>
        /// Defines the type of highlighting (applies to overriden class)
        /// </summary>
        public static DependencyProperty DecorationTypeProperty = DependencyProperty.Register("HighlightType",
            typeof(EHighlightTypes), typeof(Highlighter), new PropertyMetadata(EHighlightTypes.TextColor));

        /// <summary>
        /// Backed by DecorationTypeProperty, which is registered under the name "HighlightType". It
        /// defaults to TextColor.
        /// </summary>
        public EHighlightTypes HighlightType
        {
            get => (EHighlightTypes)GetValue(DecorationTypeProperty);
            set => SetValue(DecorationTypeProperty, value);
        }

        /// <summary>
        /// Defines the brush for the highlighting (applies to overriden class)
        /// </summary>
        public static DependencyProperty BrushProperty = DependencyProperty.Register("Brush",
            typeof(Brush),
            typeof(Highlighter),
            new PropertyMetadata(null));

        /// <summary>
        /// Defaults to null until a brush is set.
        /// </summary>
        public Brush Brush
        {
            get => (Brush)GetValue(BrushProperty);
            set => SetValue(BrushProperty, value);
        }

        /// <summary>
        /// Protected, so instances only come from subclasses that implement Ranges.
        /// </summary>
        protected Highlighter()
        {
        }

        /// <summary>
        /// Returns a list of character ranges to apply the custom highlighting
        /// </summary>
        /// <param name="Text">The Text to be analysed. This is the complete text stripped from
        ///  RTF Markup; different characters only. No Support in FlowDocument. </param>
        public abstract List<CharacterRange> Ranges(string Text);
    }
}
