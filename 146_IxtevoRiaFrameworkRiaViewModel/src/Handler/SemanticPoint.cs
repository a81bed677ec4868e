/*
 * Mutable pair of double coordinates; the parameterless constructor leaves both at 0. It is a
 * class, so instances can be null, and DragDropStateMachine uses null to mean no point is
 * recorded.
 */
namespace Ixtevo.RiaFramework.RiaViewModel.Handler
{
    public class SemanticPoint
    {
        private double _x;
        private double _y;

        public SemanticPoint() { }

        public SemanticPoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public double X
        {
            get { return _x; }
            set { _x = value; }
        }

        public double Y
        {
            get { return _y; }
            set { _y = value; }
        }
    }
}
