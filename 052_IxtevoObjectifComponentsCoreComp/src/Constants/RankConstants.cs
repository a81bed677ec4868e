/*
 * Defines an upper bound for a rank value and an ascending ladder of 19 step values that ends at
 * that bound.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

/// <summary>
/// A plain class that holds only static members; nothing here checks that a rank lies between 0 and
/// MaxValue.
/// </summary>
public class RankConstants
{
    public const int MaxValue = 32000;
    
    /// <summary>
    /// The steps climb by 10 from 0 to 100, then go 200, 500, 1000 and double to 16000, so the last
    /// element equals MaxValue (32000). The field is public, static and not readonly, so
    /// reassigning or editing it changes the ladder for every user.
    /// </summary>
    public static List<int> Steps = new List<int>()
                                            {
                                                0,
                                                10,
                                                20,
                                                30,
                                                40,
                                                50,
                                                60,
                                                70,
                                                80,
                                                90,
                                                100,
                                                200,
                                                500,
                                                1000,
                                                2000,
                                                4000,
                                                8000,
                                                16000,
                                                MaxValue
                                            };
}
