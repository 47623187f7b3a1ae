/*
 * Ticks pushed in by a caller through a static event are turned into the rendering-tick observable
 * of a view service. The service's static constructor wraps that event as an observable and
 * registers a new instance as the current ViewService.
 */
using System;
using Tortaria.ViewModels;

namespace Tortaria.Controls.ViewAbstraction
{
    public static class UnityTickProvider
    {
        public static event EventHandler Updating;

        public static void ProvideTick(object sender)
        {
            // Skips raising when nothing has subscribed; handlers get null event args.
            if (Updating != null)
                Updating(sender, null);
        }
    }
	
	/// <summary>
	/// Controls-free implementation of ViewService for use by Unity.
	/// Consumers only need to call EnsureServiceInstance method to 
    /// register this service
	/// </summary>
	public class UnityViewServiceImpl : ViewService
	{
		public static void EnsureServiceInstance() { }

		static UnityViewServiceImpl()
		{
            Func<IObserver<Microsoft.FSharp.Core.Unit>, EventHandler> makeHandler = (IObserver<Microsoft.FSharp.Core.Unit> obs) =>
            {
                // Each raise of the event becomes one OnNext, with null standing for the F# unit
                // value.
                return (s_, e_) => { obs.OnNext(null); };
            };

            // Subscribers attach a handler to the static event and detach it again through these
            // add and remove lambdas.
            renderingTick = ViewUtils.observableFromAddRemoveObserve<EventHandler, Microsoft.FSharp.Core.Unit>(
                h => { UnityTickProvider.Updating += h; },
                h => { UnityTickProvider.Updating -= h; },
                makeHandler
            );

            ViewService.SetInstance(new UnityViewServiceImpl());
		}
				
		public override IObservable<Microsoft.FSharp.Core.Unit> RenderingTick
		{
            get { return renderingTick; }
		}
		
		public override bool CanUseBitmapSnapshot { get { return false; } }

        // members
        static IObservable<Microsoft.FSharp.Core.Unit> renderingTick;

	}
}
