/*
 * Groups ten DesignColorPalette instances, One through Ten, and raises PropertyChanged when a
 * whole palette is replaced. The constructor fills every slot, so none of the ten starts out null.
 * A change inside a palette, such as a new One.MainColor, is raised by that palette's own
 * PropertyChanged. This class does not subscribe to the palettes, so its listeners hear only about
 * replaced palettes.
 */
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
  public class DesignColors : INotifyPropertyChanged
  {
    private DesignColorPalette _one;
    private DesignColorPalette _two;
    private DesignColorPalette _three;
    private DesignColorPalette _four;
    private DesignColorPalette _five;
    private DesignColorPalette _six;
    private DesignColorPalette _seven;
    private DesignColorPalette _eight;
    private DesignColorPalette _nine;
    private DesignColorPalette _ten;

    public event PropertyChangedEventHandler PropertyChanged;

    public DesignColorPalette One
    {
      get { return _one; }
      // Unlike the palette's setters, there is no equality check here, so assigning the palette
      // already held still raises PropertyChanged for One; the other nine properties behave the
      // same way.
      set
      {
        _one = value;
        NotifyPropertyChanged("One");
      }
    }


    public DesignColorPalette Two
    {
      get { return _two; }
      set
      {
        _two = value;
        NotifyPropertyChanged("Two");
      }
    }

    public DesignColorPalette Three
    {
      get { return _three; }
      set
      {
        _three = value;
        NotifyPropertyChanged("Three");
      }
    }

    public DesignColorPalette Four
    {
      get { return _four; }
      set
      {
        _four = value;
        NotifyPropertyChanged("Four");
      }
    }

    public DesignColorPalette Five
    {
      get { return _five; }
      set
      {
        _five = value;
        NotifyPropertyChanged("Five");
      }
    }

    public DesignColorPalette Six
    {
      get { return _six; }
      set
      {
        _six = value;
        NotifyPropertyChanged("Six");
      }
    }

    public DesignColorPalette Seven
    {
      get { return _seven; }
      set
      {
        _seven = value;
        NotifyPropertyChanged("Seven");
      }
    }

    public DesignColorPalette Eight
    {
      get { return _eight; }
      set
      {
        _eight = value;
        NotifyPropertyChanged("Eight");
      }
    }

    public DesignColorPalette Nine
    {
      get { return _nine; }
      set
      {
        _nine = value;
        NotifyPropertyChanged("Nine");
      }
    }

    public DesignColorPalette Ten
    {
      get { return _ten; }
      set
      {
        _ten = value;
        NotifyPropertyChanged("Ten");
      }
    }

    /// <summary>
    /// The palettes go through the setters, but no handler can be attached while the constructor
    /// runs, so these ten assignments raise no events.
    /// </summary>
    public DesignColors()
    {
      One = new DesignColorPalette();
      Two = new DesignColorPalette();
      Three = new DesignColorPalette();
      Four = new DesignColorPalette();
      Five = new DesignColorPalette();
      Six = new DesignColorPalette();
      Seven = new DesignColorPalette();
      Eight = new DesignColorPalette();
      Nine = new DesignColorPalette();
      Ten = new DesignColorPalette();
    }

    /// <summary>
    /// PropertyChanged is null while nobody listens, and the check skips raising in that case.
    /// </summary>
    private void NotifyPropertyChanged(string property)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(property));
    }
  }
}
