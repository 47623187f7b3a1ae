namespace Tortaria.ViewModels
{
    using Microsoft.FSharp.Core;
    using System;
    using Tortaria.Common;

    [Serializable]
    [AbstractClass, AllowNullLiteral, CompilationMapping(SourceConstructFlags.ObjectType)]
    public abstract class DrawPath : DrawShape
    {
        /// <summary>
        /// Begins a new figure at the given point. The AddXxxToFigure calls then extend the current
        /// figure.
        /// </summary>
        public abstract void StartFigure(double startX, double startY);
        public abstract void AddLineSegmentToFigure(double endX, double endY);
        /// <summary>
        /// Uses count points of the array, starting at startIndex, rather than the whole array. The
        /// range must lie inside the array.
        /// </summary>
        public abstract void AddPolyLineSegmentToFigure(SimPoint[] points, int startIndex, int count);

        // p1X,p1Y: The first control point of the bezier
        // p2X,p2Y: The second control point of the bezier
        // endX,endY: The end point of the bezier
        public abstract void AddBezierSegmentToFigure(double p1X, double p1Y, double p2X, double p2Y, double endX, double endY);

        /// <summary>
        /// Adds a standalone line given by both endpoints, unlike the figure segment methods.
        /// </summary>
        public abstract void AddLine(double startX, double startY, double endX, double endY);
        public abstract Range2D Clip { get; set; }
        public abstract void Clear();
        public abstract void TakeBitmapSnapshotAndClear();
        public abstract void TurnOnBitmapChaching();
    }
}
