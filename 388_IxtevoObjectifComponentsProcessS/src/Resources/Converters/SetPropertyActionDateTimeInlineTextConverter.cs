/*
 * Supplies a shared converter for set-property date inlines. All of its own logic lies in the date
 * lookup, which hands the context string through unchanged.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Converters
{
  public class SetPropertyActionDateTimeInlineTextConverter : FilterDateTimeInlineTextConverterBase<string>
  {
    private static SetPropertyActionDateTimeInlineTextConverter instance = new SetPropertyActionDateTimeInlineTextConverter();

    public static SetPropertyActionDateTimeInlineTextConverter Instance
    {
      get
      {
        return instance;
      }
    }

    /// <summary>
    /// A null context reports failure with a null result, while any other string, even an empty
    /// one, is returned as it is and reports success.
    /// </summary>
    protected override bool TryGetDate(string contextToLoad, out string dateAsString)
    {
      dateAsString = null;
      if (contextToLoad == null)
      {
        return false;
      }
      dateAsString = contextToLoad;
      return true;
    }
  }
}
