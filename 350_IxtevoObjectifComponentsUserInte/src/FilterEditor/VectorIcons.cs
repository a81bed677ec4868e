/*
 * Supplies component resource keys for the filter editor's toolbar and pop-out icons, one static
 * property per VectorIconKeys member.
 */
using System.Windows;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.FilterEditor
{
  public class VectorIcons
  {
    /// <summary>
    /// The enum values serve as the resource ids inside each key.
    /// </summary>
    public enum VectorIconKeys
    {
      AddConditionToolbarIcon,
      DeleteConditionToolbarIcon,
      AddBracketToolbarIcon,
      CloseConditionPopOutIcon
    }

    public static ComponentResourceKey AddConditionToolbarIcon
    {
      // Each getter builds a new key; lookups still match because ComponentResourceKey equality
      // uses the owner type and the enum id.
      get { return new ComponentResourceKey(typeof (VectorIcons), VectorIconKeys.AddConditionToolbarIcon); }
    }

    public static ComponentResourceKey DeleteConditionToolbarIcon
    {
      get { return new ComponentResourceKey(typeof (VectorIcons), VectorIconKeys.DeleteConditionToolbarIcon); }
    }

    public static ComponentResourceKey AddBracketToolbarIcon
    {
      get { return new ComponentResourceKey(typeof (VectorIcons), VectorIconKeys.AddBracketToolbarIcon); }
    }

    public static ComponentResourceKey CloseConditionPopOutIcon
    {
      get { return new ComponentResourceKey(typeof (VectorIcons), VectorIconKeys.CloseConditionPopOutIcon); }
    }
  }
}
