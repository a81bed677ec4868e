/*
 * Lets a data template describe text content. TextFragment holds a FrameworkContentElement as its
 * XAML content, and LoadDataTemplate instantiates a template and extracts the text element from
 * it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.TextControls
{    
    [ContentProperty("Content")]
    public class TextFragment : FrameworkElement
    {
        public FrameworkContentElement Content
        {
            get { return (FrameworkContentElement)GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        static readonly DependencyProperty ContentProperty =
      DependencyProperty.Register("Content", typeof(FrameworkContentElement), typeof(TextFragment));

        public static FrameworkContentElement LoadDataTemplate(DataTemplate dataTemplate)
        {
            object content = dataTemplate.LoadContent();
            if (content is TextFragment)
                return ((TextFragment)content).Content;
            if (content is TextBlock)
            {
                InlineCollection inlines = ((TextBlock)content).Inlines;
                // A single inline is returned as it is; otherwise all inlines move into a new
                // Paragraph, and a TextBlock with no inlines yields an empty Paragraph.
                if (inlines.Count == 1)
                    return inlines.FirstInline;
                Paragraph result = new Paragraph();
                // The loop relies on each Add taking the inline out of the TextBlock, so
                // FirstInline advances until the block is empty.
                while (inlines.FirstInline != null)
                    result.Inlines.Add(inlines.FirstInline);
                return result;
            }
            // A template whose root is neither of these two types is rejected.
            throw new Exception("Data template needs to contain a <TextFragment> or <TextBlock>");
        }
    }
}
