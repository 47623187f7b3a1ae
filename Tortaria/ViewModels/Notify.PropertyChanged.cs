namespace Tortaria.ViewModels
{
  using System;
  using System.ComponentModel;
  using Microsoft.FSharp.Control;

  public partial class NotifyBase
  {
    public NotifyBase()
    {
      propChanged = new FSharpDelegateEvent<PropertyChangedEventHandler>();
      publish = propChanged.Publish;
    }

    public event PropertyChangedEventHandler PropertyChanged
    {
      add { publish.AddHandler(value); }
      remove { publish.RemoveHandler(value); }
    }

    /// <summary>
    /// Raises PropertyChanged for the named property. As with the shared argument arrays, the
    /// sender passed to handlers is null.
    /// </summary>
    public void Notify(string propertyName)
    {
      propChanged.Trigger(new object[] { null, new PropertyChangedEventArgs(propertyName) });
    }
  }
}
