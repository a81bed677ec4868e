/*
 * A semantic point that also carries a Direction, set by the three-argument constructor or through
 * the property afterwards.
 */
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.RiaFramework.RiaDiagram.Handler
{
  public class DirectedSemanticPoint : SemanticPoint
  {
    private Direction _direction;

    public DirectedSemanticPoint()
    {
      
    }

    public DirectedSemanticPoint(double x, double y, Direction direction) : base (x, y)
    {
      Direction = direction;
    }

    public Direction Direction
    {
      get { return _direction; }
      set { _direction = value; }
    }
  }
}
