using System;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// Keeps a UI element (a marker, a slider thumb) at a point of the plot, shown while the point
    /// is visible.
    /// </summary>
    public partial class PlotUIElementPositionerVM
    {
        public PlotUIElementPositionerVM(IPlotUIElementPositionerView view)
        {
            this.view = view;
        }

        public PointSource PointSource
        {
            get { return pointSource; }
            set
            {
                pointSource = value;
                SubscribePointSource();
            }
        }

        internal void unsubscribePointSource()
        {
            if (pointSourceD != null)
            {
                pointSourceD.Dispose();
                pointSourceD = null;
            }
        }

        /// <summary>Moves the element to where its point now is on the screen.</summary>
        internal void UpdateTransform()
        {
            if (pointSource != null && plotComposition != null)
                UpdatePointPosition(PointSourceChangeType.PointChanged);
        }

        public override void OnPlotRectChanged()
        {
            UpdateTransform();
        }
    }
}
