/*
 * Scrolls a ScrollViewer vertically, either in one clamped jump or as a short timer-driven
 * animation that moves one unit per tick. The animation state lives in fields shared by
 * BeginScrollAnimation and the tick handler, so starting a new animation replaces the running one.
 */
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.RiaFramework.RiaXamlView
{
  public class ScrollService : IScrollService
  {
    private double _startY;
    private double _endY;
    private int _direction;

    private DispatcherTimer _animator;
    private object _scrollViewerObject;

    #region IScrollService Members

    public void SetVerticalScrollOffset(object scrollViewerObject, double deltaY)
    {
      if (scrollViewerObject == null)
      {
        return;
      }

      if (!(scrollViewerObject is ScrollViewer))
      {
        throw new ArgumentException("ScrollViewerObject must be instance of ScrollViewer");
      }

      var scrollViewer = scrollViewerObject as ScrollViewer;

      // Subtracting means a positive delta scrolls up. The result is clamped to
      // 0..ScrollableHeight: with an offset of 100 and deltaY of 150, the value -50 becomes 0.
      double value = scrollViewer.VerticalOffset - deltaY;

      if (value <= 0)
      {
        value = 0;
      }

      if (value >= scrollViewer.ScrollableHeight)
      {
        value = scrollViewer.ScrollableHeight;
      }

      scrollViewer.ScrollToVerticalOffset(value);
    }
    
    public void BeginScrollAnimation(object scrollViewerObject, double deltaY, double deltaTime)
    {
      if (scrollViewerObject == null)
      {
        return;
      }

      if (!(scrollViewerObject is ScrollViewer))
      {
        throw new ArgumentException("ScrollViewerObject must be instance of ScrollViewer");
      }

      // Deltas with deltaTime of 300 or more start no animation at all.
      if (deltaTime < 300)
      {
        _startY = 0;
        _endY = Math.Abs(deltaY);
        // A negative delta moves the offset down by +1 per tick, and a positive delta moves it up.
        _direction = deltaY < 0 ? 1 : -1;

        _scrollViewerObject = scrollViewerObject;

        // The old timer is stopped so that only the new one drives the shared fields.
        if (_animator != null)
        {
          _animator.Stop();
        }

        _animator = new DispatcherTimer();
        _animator.Interval = new TimeSpan((long)deltaTime);
        _animator.Tick += new EventHandler(animator_Tick);
        _animator.Start();
      }
    }

    private void animator_Tick(object sender, EventArgs e)
    {
      ScrollViewer s = _scrollViewerObject as ScrollViewer;
      _startY += 1;

      // Each tick counts one step toward |deltaY|. For deltaY = -5, ticks 1 to 4 move the offset
      // by +1 each and tick 5 stops the timer, so the offset moves 4 units in total.
      if (_startY >= _endY || s.VerticalOffset < 0 || s.VerticalOffset > s.ScrollableHeight)
      {
        _animator.Stop();
      }
      else
      {
        s.ScrollToVerticalOffset(s.VerticalOffset + _direction);
      }
    }

    #endregion
  }
}
