/*
 * Keeps one main color and five sub colors as ColorInfo values and tells listeners through
 * PropertyChanged when one of them changes. Each setter hands its name, backing field and new
 * value to SetPropertyValue, which stores the value and then calls NotifyPropertyChanged; a value
 * equal to the stored one raises nothing.
 */
using System.ComponentModel;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Controls
{
  public class DesignColorPalette : INotifyPropertyChanged
  {
    private ColorInfo _mainColor;
    private ColorInfo _subColor1;
    private ColorInfo _subColor2;
    private ColorInfo _subColor3;
    private ColorInfo _subColor4;
    private ColorInfo _subColor5;

    public event PropertyChangedEventHandler PropertyChanged;

    public ColorInfo MainColor
    {
      get { return _mainColor; }
      set { SetPropertyValue("MainColor", ref _mainColor, value); }
    }

    public ColorInfo SubColor1
    {
      get { return _subColor1; }
      set { SetPropertyValue("SubColor1", ref _subColor1, value); }
    }

    public ColorInfo SubColor2
    {
      get { return _subColor2; }
      set { SetPropertyValue("SubColor2", ref _subColor2, value); }
    }

    public ColorInfo SubColor3
    {
      get { return _subColor3; }
      set { SetPropertyValue("SubColor3", ref _subColor3, value); }
    }

    public ColorInfo SubColor4
    {
      get { return _subColor4; }
      set { SetPropertyValue("SubColor4", ref _subColor4, value); }
    }

    public ColorInfo SubColor5
    {
      get { return _subColor5; }
      set { SetPropertyValue("SubColor5", ref _subColor5, value); }
    }

    private void NotifyPropertyChanged(string property)
    {
      // With no subscribers the event is null, so nothing is raised and no event args are built.
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(property));
    }

    private void SetPropertyValue<T>(string propertyName, ref T backingField, T value)
    {
      // object.Equals treats two nulls as equal and otherwise uses ColorInfo's Equals, so setting
      // MainColor to the same value twice raises one event, not two.
      if (!object.Equals(backingField, value))
      {
        backingField = value; //This must occur before the notification, otherwise any code that is required after setting this property 
                              // won't have executed
        NotifyPropertyChanged(propertyName);
      }
    }
  }
}
