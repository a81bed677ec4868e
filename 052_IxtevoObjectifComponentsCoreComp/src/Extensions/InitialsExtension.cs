using System;
using System.Linq;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions
{
  /// <summary>
  /// Extension class which handles <see cref="InitialsExtension"/> parsing
  /// </summary>
  public static class InitialsExtension
  {
    /// <summary>
    /// Gets the initials of a name.
    /// </summary>
    /// <param name="name">The string to get the initials from.</param>
    /// <returns>The <see cref="string"/> with the initials</returns>
    public static string GetInitials(this string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        return string.Empty;
      }

      // Only spaces split words. Tabs and other separators stay inside a word.
      var splittedName = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (splittedName.Length == 0)
      {
        return string.Empty;
      }

      // The result is the first letter of the first word plus the first letter of the last word.
      // For example, "anna maria berg" gives "AB" and "anna" gives "A".
      return (splittedName.Length > 1
        ? $"{splittedName.First().First()}{splittedName.Last().First()}"
        : splittedName.First().First().ToString()).ToUpper();
    }

    /// <summary>
    /// Gets the initials of the first word.
    /// </summary>
    /// <param name="name">The string to get the initials from.</param>
    /// <returns>The <see cref="string"/> with the initials</returns>
    public static string GetInitialsFirstWord(this string name)
    {
      if (string.IsNullOrEmpty(name))
      {
        return string.Empty;
      }

      var splittedName = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (splittedName.Length == 0)
      {
        return string.Empty;
      }

      // Get only the first word
      var firstWord = splittedName.First();

      if (string.IsNullOrEmpty(firstWord))
      {
        return string.Empty;
      }

      // Only the first character is uppercased, and the second keeps its case. For example, "anna"
      // gives "An".
      var retVal = firstWord.First().ToString().ToUpper();

      // Get second char, if any
      if (firstWord.Length > 1)
      {
        retVal += firstWord.ToCharArray()[1];
      }

      return retVal;
    }
  }
}
