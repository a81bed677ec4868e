/*
 * Supplies the resource keys that FilterStyleSelector looks up for combined conditions,
 * combination operators and simple conditions.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  public class Styles
  {
    public enum StyleKeys
    {
      CombinedConditionStyle, OperatorStyle, SimpleConditionStyle
    }

    public static ComponentResourceKey CombinedConditionStyle
    {
      // A fresh key on each call still finds the resource, because ComponentResourceKey compares
      // keys by owner type and id.
      get { return new ComponentResourceKey(typeof(Styles), StyleKeys.CombinedConditionStyle); }
    }

    public static ComponentResourceKey OperatorStyle
    {
      get { return new ComponentResourceKey(typeof(Styles), StyleKeys.OperatorStyle); }
    }

    public static ComponentResourceKey SimpleConditionStyle
    {
      get { return new ComponentResourceKey(typeof(Styles), StyleKeys.SimpleConditionStyle); }
    }
  }
}
