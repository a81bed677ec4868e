using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Extensions
{
  /// <summary>
  /// Static class providing a Levenstein Distance algorithm
  /// </summary>
  public static class LevenshteinDistance
  {
    /// <summary>
    /// Computes the specified s.
    /// </summary>
    /// <param name="s">The <see cref="string"/> to be checked.</param>
    /// <param name="t">The <see cref="string"/> which s will be checked against</param>
    /// <returns>The distance between the given strings</returns>
    public static int Compute(string s, string t)
    {
      // Null arguments throw here. The table takes (n+1)*(m+1) ints of memory.
      var n = s.Length;
      var m = t.Length;
      var d = new int[n + 1, m + 1];
      // Step 1
      if (n == 0)
      {
        // Against an empty string, the distance is the length of the other string.
        return m;
      }

      if (m == 0)
      {
        return n;
      }

      // Step 2
      for (var i = 0; i <= n; d[i, 0] = i++)
      {
      }

      // The first row and column hold the cost of pure insertion or deletion, for example d[3,0] =
      // 3.
      for (var j = 0; j <= m; d[0, j] = j++)
      {
      }

      // Step 3
      for (var i = 1; i <= n; i++)
      {
        // Step 4
        for (var j = 1; j <= m; j++)
        {
          // Step 5
          var cost = (t[j - 1] == s[i - 1]) ? 0 : 1;
          // Step 6
          d[i, j] = Math.Min(Math.Min(d[i - 1, j] + 1, d[i, j - 1] + 1), d[i - 1, j - 1] + cost);
        }
      }

      // Step 7
      return d[n, m];
    }
  }
}
