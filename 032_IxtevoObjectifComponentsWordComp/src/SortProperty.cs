  /*
   * Holds one sort criterion: an integer position, a property name, and the direction.
   */
  namespace Ixtevo.Objectif.Components.WordComponent.WordServices
  {
  public class SortProperty
  {
    public int Position { get; set; }
    public string Property { get; set; }
	  public bool Ascending { get; set; }
  }
}
