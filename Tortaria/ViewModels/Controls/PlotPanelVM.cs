using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using Tortaria.Common;
using Tortaria.Adapters;

namespace Tortaria.ViewModels.Controls
{
    /// <summary>
    /// View-model base for a plot panel. It joins a shared PlotComposition when loaded and leaves
    /// it when unloaded.
    /// </summary>
    [Serializable]
    [AllowNullLiteral()]
    [AbstractClass()]
    public abstract class PlotPanelVM : IPlotCompositionProvider
    {
        internal PlotComposition plotComposition;
        internal PlotComposition unloadedComposition;
        internal PlotPanelVM parentPlotPanel;

        internal IPlotCompositionController plotCompositionController;

        public abstract IPanel MyPanel { get; }

        internal bool measureFromUplevel;
        public bool IsMeasureFromUplevel { get { return this.measureFromUplevel; } set { this.measureFromUplevel = value; } }

        /// <summary>
        /// enumeration of Panel.VisualTreeHelper.GetChildren()
        /// This property is available before OnLoad.
        /// </summary> 
        public System.Collections.IEnumerable Children { get { return this.MyPanel.Children; } }

        public void MeasureChild<T>(T child, Area availableScreenSize)
        {
            this.MyPanel.MeasureChild(child, availableScreenSize);
        }

        /// <summary>
        /// Calculates the DesiredSize from Measurement.
        /// This method must be called in PreMeasure.
        /// </summary>
        public Area DesiredSizeOfChild<T>(T child)
        {
            return this.MyPanel.DesiredSizeOfChild(child);
        }

        public void ArrangeChild(object child, Range2D finalRect)
        {
            this.MyPanel.ArrangeChild(child, finalRect);
        }

        public void RegisterLoadEvents()
        {
            // Loaded resolves the composition and Unloaded detaches it. The subscriptions are not
            // kept, so they last as long as the panel's events.
            CommonExtensions.SubscribeToObservable<Unit>(this.MyPanel.Loaded, new PlotAreaSolver.EnsureCompositionHandler(this));

            CommonExtensions.SubscribeToObservable<Unit>(this.MyPanel.Unloaded, new PlotAreaSolver.UnloadedHandler(this));
        }
        #region IPanel
        public void InvalidateMeasure()
        {
            this.MyPanel.InvalidateMeasure();
        }
        #endregion


        public IPlotCompositionController PlotCompositionController
        {
            get { return this.plotCompositionController; }
            set
            {
                this.plotCompositionController = value;

                // A controller set after loading is told immediately; one set before loading is
                // told from EnsureComposition.
                if (value != null && this.PlotComposition != null)    // PlotPanel is loaded
                    value.OnCompositionResolved(this);
            }
        }

        #region ILoaded Members

        public virtual void OnLoaded()
        {
            if (ControlUtils.LogCompLoading.IsActive)
                Utils.Log.Last.Info(new PrintfFormat<FSharpFunc<string, Unit>, Unit, string, Unit, string>("OnLoaded: %s"))
                    .Invoke(ControlUtils.feNameType(this));
            // EnsureComposition assigns the composition before calling OnLoaded, so a null here
            // means OnLoaded was called out of order.
            if (this.plotComposition == null)
                throw new InvalidOperationException("### Not resolved composition in OnLoaded, calling EnsureComposition().");
        }

        public virtual void OnUnloaded()
        {
            if (ControlUtils.LogCompLoading.IsActive)
                FSharpFunc<string, string>.InvokeFast(
                  Utils.Log.Last.Info(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<DateTime, Unit>>>>, Unit, string, Unit, Tuple<string, string, string, DateTime>>(
                    "Unload composition\n  Me: %s \n  Owner:  %s \n  topPlotPanel:%s \n   created:%A ")),
                  ControlUtils.feNameType(this.MyPanel), ControlUtils.feNameType(this.plotComposition.owner), ControlUtils.feNameType(this.plotComposition.topLevelPlotPanel), this.plotComposition.testIDDate);

            // The order matters: owner and top-panel checks read plotComposition, so it is cleared
            // last.
            this.plotComposition.layoutUIElements.Remove(this);
            if (this.plotComposition.owner == this)
                this.unloadedComposition = this.plotComposition;
            if (this.IsTopPlotPanel)
                this.plotComposition.topLevelPlotPanel = null;
            this.plotComposition = null;
            this.parentPlotPanel = null;
        }
        public bool IsLoaded { get { return this.plotComposition != null; } }

        public PlotPanelVM ParentPlotPanel { get { return this.parentPlotPanel; } }

        public PlotComposition PlotComposition { get { return this.plotComposition; } }

        /// <summary>
        /// This is idempotent. It runs only while unloaded and is triggered from load, measure and
        /// composition access, whichever comes first.
        /// </summary>
        public void EnsureComposition()
        {

            if (this.plotComposition == null)
            {
                if (ControlUtils.LogCompLoading.IsActive)
                    Utils.Log.Last.Info(new PrintfFormat<Unit, Unit, string, Unit, Unit>("Resolving composition:"));
                this.ResolvePlotComposition();
                // A panel without a parent plot panel becomes the composition's top-level panel.
                if (this.parentPlotPanel == null)
                    this.plotComposition.topLevelPlotPanel = this;
                this.plotComposition.layoutUIElements.Add(this);
                if (ControlUtils.LogCompLoading.IsActive)
                    FSharpFunc<string, string>.InvokeFast(
                      Utils.Log.Last.Info(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<DateTime, Unit>>>>, Unit, string, Unit, Tuple<string, string, string, DateTime>>(
                        "  Me: %s \n  Owner:  %s \n  topPlotPanel:%s \n   created:%A ")),
                      ControlUtils.feNameType(this.MyPanel), ControlUtils.feNameType(this.plotComposition.owner), ControlUtils.feNameType(this.plotComposition.topLevelPlotPanel), this.plotComposition.testIDDate);
                this.OnLoaded();
                // The controller is notified only after OnLoaded, so it sees a fully registered
                // panel.
                if (this.plotCompositionController != null)
                    this.plotCompositionController.OnCompositionResolved(this);
            }
        }

        #endregion

        internal void ResolvePlotComposition()
        {
            if (this.plotComposition == null)
            {
                this.plotComposition = PlotAreaSolver.FindPlotComposition(this, this.MyPanel.ParentVisual);
                // Any composition kept from an earlier unload is dropped once a composition is
                // resolved again.
                this.unloadedComposition = null;
            }
        }

        public bool IsTopPlotPanel { get { return this.plotComposition == null ? false : object.ReferenceEquals(this.plotComposition.topLevelPlotPanel, this); } }

        public void InvalidatePlotCompositionLayout()
        {
            if (this.plotComposition != null)
                this.plotComposition.InvalidateLayout();
        }

        public virtual void PreMeasurePlot()
        {
            this.EnsureComposition();
        }

        public virtual void MeasurePlot(PlotElementPlacement myPlacement, int mySlotIndex)
        {
            this.EnsureComposition();
        }

        /// <summary>
        /// Content of the Measure method, with the exeption of PlotComposition.checkForLayoutChanges, callBase or not callBase.
        /// </summary>
        /// <returns>Return value specifies whether to call the Measure method of the base class.
        /// If the Measure method of the base class is called and returns availableSize different from the &available... given by ref,
        /// then the base method's returned value is returned from Measure method. This indicates a BUG.</returns>
        public virtual bool MeasureOverride(ref Area availableSize)
        {
            return true;
        }

        /// <summary>
        /// Content of the Arrange method, with the exeption of PlotComposition.checkForLayoutChanges, callBase or not callBase.
        /// </summary>
        /// <returns>Return value specifies whether to call the Arrange method of the base class.
        /// If the Arrange method of the base class is called and returns finalSize different from the &finalSize given by ref,
        /// then the base method's returned value is returned from Arrange method. This indicates a BUG.</returns>
        public virtual bool ArrangeOverride(ref Area finalSize)
        {
            return true;
        }

        public virtual bool CenterPlacementMeansWholePlot { get { return false; } }

        public virtual void OnPlotRectChanged()
        {
        }

        public virtual Range2D GetDataBounds()
        {
            return Range2D.Empty;
        }

        /// <summary>
        /// Accessing the composition through the interface forces resolution, so children can find
        /// it before load.
        /// </summary>
        PlotComposition IPlotCompositionProvider.PlotComposition
        {
            get
            {
                this.EnsureComposition();
                return this.plotComposition;
            }
        }

        string IName.Name
        {
            get
            {
                return this.MyPanel.Name;
            }
        }

    }
}
