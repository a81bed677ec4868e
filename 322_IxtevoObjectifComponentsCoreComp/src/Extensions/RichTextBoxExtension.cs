/*
 * Mirrors an attached string property onto a RichTextBox: each change clears the document and,
 * when the new value is a non-empty string, loads that string as RTF into the control.
 */
#region Namespaces

using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Extensions;

[SuppressMessage("ReSharper", "InheritdocConsiderUsage")]
public class RichTextBoxExtension : DependencyObject
{
  public static readonly DependencyProperty RtfTextProperty =
    DependencyProperty.RegisterAttached("RtfText", typeof(string), typeof(RichTextBoxExtension),
      new PropertyMetadata(string.Empty, OnStatusChange));


  public static string GetRtfText(DependencyObject obj)
  {
    return (string)obj.GetValue(RtfTextProperty);
  }

  public static void SetRtfText(DependencyObject obj, string value)
  {
    obj.SetValue(RtfTextProperty, value);
  }

  private static void OnStatusChange(DependencyObject obj, DependencyPropertyChangedEventArgs e)
  {
    try
    {
      // Targets other than a RichTextBox are ignored; the document is cleared before the null and
      // empty checks, so setting null or an empty string leaves the box empty instead of keeping
      // the old text.
      if (obj is not RichTextBox richTextBox) return;
      richTextBox.Document.Blocks.Clear();
      if (e.NewValue is not string newValue) return;
      if (string.IsNullOrEmpty(newValue)) return;

      using var mem = new MemoryStream(Encoding.ASCII.GetBytes(newValue));

      mem.Position = 0;

      richTextBox.Selection.Load(mem, DataFormats.Rtf);
    }
    catch
    {
    }
  }
}
