namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions
{
  /// <summary>
  /// Extension methods for formatted text.
  /// </summary>
  public static class FormattedTextExtensions
  {
    #region Rtf-Only Extensions

    #region Constants

    /// <summary>
    /// Rtf element that indicates raw binary data.
    /// </summary>
    public const string RtfBinDataElement = @"\bin";

    /// <summary>
    /// Rtf element that indicates an embedded OLE object.
    /// </summary>
    public const string RtfOleEmbeddingElement = @"\object";

    /// <summary>
    /// Rtf element that indicates embedded picture data.
    /// </summary>
    public const string RtfPictureElement = @"\pict";

    /// <summary>
    /// Rtf element that indicates be table data.
    /// </summary>
    public const string RtfTableElement = @"\trowd";

    #endregion

    /// <summary>
    /// Determines if the designated string contains image, table or embedded OLE data within its body.
    /// </summary>
    /// <param name="formattedValue">This parameter is expected to be of type "string" and the string is expected to be in RTF format.</param>
    /// <param name="checkImages">Triggers the check for image data, if true. Default value is true.</param>
    /// <param name="checkTables">Triggers the check for tables, if true. Default value is true.</param>
    /// <param name="checkOleEmbeddings">Triggers the check for embedded OLE objects, if true. Default value is true.</param>
    /// <param name="checkRawBinaryData">Triggers the check for raw binary data (images in non-standard format), if true. Default value is true.</param>
    /// <returns>True, if the text contains image, table or embedded data representation.</returns>
    public static bool RtfContainsNonTextualContent(this string formattedValue, bool checkImages = true, bool checkTables = true, bool checkOleEmbeddings = true, bool checkRawBinaryData = true)
    {
      // Null or empty text counts as having no non-text content.
      if (!formattedValue.IsValidStringToCheck())
      {
        return false;
      }

      // The checks run in order and stop at the first match, so only the enabled kinds are looked
      // at.
      if (checkImages && formattedValue.RtfContainsImage())
      {
        return true;
      }

      if (checkTables && formattedValue.RtfContainsTable())
      {
        return true;
      }

      if (checkOleEmbeddings && formattedValue.RtfContainsOleEmbeddings())
      {
        return true;
      }

      if (checkRawBinaryData && formattedValue.RtfContainsRawBinaryData())
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Determines if the designated string contains image data within its body.
    /// </summary>
    /// <param name="formattedValue">This parameter is expected to be of type "string" and the string is expected to be in RTF format.</param>
    /// <returns>True, if the text contains image data.</returns>
    public static bool RtfContainsImage(this string formattedValue)
    {
      if (!formattedValue.IsValidStringToCheck())
      {
        return false;
      }

      // This is a plain substring test, so longer control words that start with \pict would also
      // match.
      return formattedValue.Contains(RtfPictureElement);
    }

    /// <summary>
    /// Determines if the designated string contains table data within its body.
    /// </summary>
    /// <param name="formattedValue">This parameter is expected to be of type "string" and the string is expected to be in RTF format.</param>
    /// <returns>True, if the text contains table data.</returns>
    public static bool RtfContainsTable(this string formattedValue)
    {
      if (!formattedValue.IsValidStringToCheck())
      {
        return false;
      }

      // This is an ordinal substring match and does not parse RTF, so escaped text containing
      // "\trowd" would also match.
      return formattedValue.Contains(RtfTableElement);
    }

    /// <summary>
    /// Determines if the designated string contains OLE embedding within its body.
    /// </summary>
    /// <param name="formattedValue">This parameter is expected to be of type "string" and the string is expected to be in RTF format.</param>
    /// <returns>True, if the text contains embedded OLE objects.</returns>
    public static bool RtfContainsOleEmbeddings(this string formattedValue)
    {
      if (!formattedValue.IsValidStringToCheck())
      {
        return false;
      }

      return formattedValue.Contains(RtfOleEmbeddingElement);
    }

    /// <summary>
    /// Determines if the designated string contains raw binary data within its body.
    /// </summary>
    /// <param name="formattedValue">This parameter is expected to be of type "string" and the string is expected to be in RTF format.</param>
    /// <returns>True, if the text contains raw binary data.</returns>
    public static bool RtfContainsRawBinaryData(this string formattedValue)
    {
      if (!formattedValue.IsValidStringToCheck())
      {
        return false;
      }

      // The substring "\bin" also matches inside longer control words that begin with it.
      return formattedValue.Contains(RtfBinDataElement);
    }

    #endregion
        
    private static bool IsValidStringToCheck(this string formattedValue)
    {
      return !string.IsNullOrEmpty(formattedValue);
    }
  }
}
