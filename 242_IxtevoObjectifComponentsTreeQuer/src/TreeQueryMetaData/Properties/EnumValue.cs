/*
 * Pairs an enum value's sort position with its text; both are set only by the constructor.
 */
namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties
{
  public class EnumValue
  {
    public EnumValue(long position, string value)
    {
      Position = position;
      Value = value;
    }

    public long Position { get; private set; }
    public string Value { get; private set; }
  }
}
