using System;
using System.IO;
using System.Security.Cryptography;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions
{
  /// <summary>
  /// Extension class <see cref="Stream"/>.
  /// </summary>
  public static class MD5Extensions
  {
    /// <summary>
    /// Calculates the MD5 checksum of a given stream object
    /// </summary>
    /// <param name="inputStream">The imput stream</param>
    /// <returns>The calculated checksum as <see cref="string"/></returns>
    public static string CalculateChecksum(this Stream inputStream)
    {
      string checksum = null;

      if (inputStream == null)
      {
        // A null stream yields a null checksum rather than an exception.
        return checksum;
      }

      using (var md5Algorithm = MD5.Create())
      {
        // Setting Position requires a seekable stream. The stream is rewound so the whole content
        // is hashed no matter where it was left.
        inputStream.Position = 0;

        // The result is uppercase hex pairs separated by dashes, for example "D4-1D-8C-…", not a
        // plain hex string.
        checksum = BitConverter.ToString(md5Algorithm.ComputeHash(inputStream));

        // The stream is rewound again so the caller can read it afresh after hashing.
        inputStream.Position = 0;
      }

      return checksum;
    }
  }
}
