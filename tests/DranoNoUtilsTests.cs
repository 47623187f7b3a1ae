/*
 * Drives DranoNo's countdown timer, swipe detector, static graph and HTML controller through
 * Engine's frame loop. Each test builds GameObjects, adds a component, advances time with
 * Engine.RunFrame and then checks the events raised, the canvas pixels or the parsed HTML. The
 * constructor resets Engine, and xUnit builds a new instance for every test, so each test starts
 * from an empty scene.
 */
using System.Collections.Generic;
using System.Reflection;
using DranoNo.Controllers.Public;
using DranoNo.Utils;
using DranoNo.Utils.Graphs;
using DranoNo.Utils.Html;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// DranoNo's own utilities (timer, swipe, static graph, HTML page) run by the stand-in's frame loop.
/// </summary>
[Collection("Unity scene")]
public class DranoNoUtilsTests
{
    public DranoNoUtilsTests() { Engine.Reset(); }

    [Fact]
    public void TimerExpiresOnceAtZeroAndItsHandlerMayRestartIt()
    {
        Timer timer = new GameObject("CommandBar").AddComponent<Timer>();
        int expiries = 0;
        // The handler restarts the timer for 2 seconds only on the first expiry, so a second
        // expiry leaves it stopped at zero.
        timer.expiredEvent.AddListener(() => { if (++expiries == 1) { timer.SetTime(0, 2); timer.StartCounting(); } });
        timer.SetTime(0, 1);
        timer.StartCounting();

        // After 0.6 of 1 second the display reads 00:01, so a part second shows as a whole one.
        // The next 0.6 passes zero, and the handler's 2-second restart shows at once.
        Engine.RunFrame(0.6f);
        Assert.Equal(0, expiries);
        Assert.Equal("00:01", timer.GetRemainingTimeString());
        Engine.RunFrame(0.6f);
        Assert.Equal(1, expiries);
        Assert.Equal("00:02", timer.GetRemainingTimeString());

        // 4.5 seconds pass: the 2-second run expires in the second frame, and the third frame adds
        // no expiry.
        Engine.RunFrame(1.5f);
        Engine.RunFrame(1.5f);
        Engine.RunFrame(1.5f);
        Assert.Equal(2, expiries);
        Assert.Equal("00:00", timer.GetRemainingTimeString());
    }

    /// <summary>Left and right swipes move the navigation (FrontEndTests); a short or a vertical travel is no sideways swipe.</summary>
    [Theory]
    [InlineData(400, 300, 420, 300, SwipeDirection.direction.none)]
    [InlineData(400, 100, 500, 500, SwipeDirection.direction.up)]
    public void SwipeTakesTheDominantTravelAboveTheThreshold(float x0, float y0, float x1, float y1, SwipeDirection.direction expected)
    {
        var swipes = new List<SwipeDirection.direction>();
        new GameObject("Navigation").AddComponent<SwipeDetector>().swipeEvent.AddListener(swipes.Add);

        // Press at the start, run a frame, release at the end, run a frame. The first case travels
        // 20 sideways, too short to count; the second travels 100 sideways and 400 upward, so the
        // vertical travel wins.
        Engine.Pointer(x0, y0, true);
        Engine.RunFrame(0.1f);
        Engine.Pointer(x1, y1, false);
        Engine.RunFrame(0.1f);

        Assert.Equal(expected == SwipeDirection.direction.none ? new SwipeDirection.direction[0] : new[] { expected }, swipes);
    }

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent);
        return go;
    }

    static StaticGraphDataSource Source(float x, float y, float xMin, float xMax, float yMin, float yMax)
    {
        return new StaticGraphDataSource(new[] { new StaticGraphPoint(x, y) }, xMin, xMax, yMin, yMax, 1, Color.red);
    }

    static bool Drawn(RawImage image, int x, int y) { var t = (Texture2D)image.texture; return t.GetPixels32()[y * t.width + x].a > 0; }

    [Fact]
    public void GraphDrawsEverySourceInTheScaleOfTheFirstAndSkipsNullSources()
    {
        var graph = new GameObject("TGraph");
        ((RectTransform)graph.transform).sizeDelta = new Vector2(10, 8);
        Child("XLabel", graph.transform).AddComponent<Text>();
        Child("YLabel", graph.transform).AddComponent<Text>();
        GameObject holder = Child("LineCanvasHolder", graph.transform);
        RawImage canvas = Child("LineCanvas", holder.transform).AddComponent<RawImage>();
        Child("XValueLabels", holder.transform);
        Child("YValueLabels", holder.transform);
        StaticGraphControler controler = graph.AddComponent<StaticGraphControler>();
        Engine.RunFrame(0.1f);

        // The empty first source fixes the scale at 0..10 by 0..100, and RemoveAllLines keeps that
        // scale. The point (10, 100), whose own source range is 0..1, then lands on the top right
        // pixel (9, 7), and both null calls draw nothing.
        controler.AddLinePlot(new StaticGraphDataSource(new StaticGraphPoint[0], 0, 10, 0, 100, 1, Color.red));
        controler.RemoveAllLines();
        controler.AddLinePlot(null);
        controler.AddPoint(Source(10, 100, 0, 1, 0, 1));
        controler.AddPoint(null);

        Assert.True(Drawn(canvas, 9, 7));
        Assert.False(Drawn(canvas, 0, 0));
        Assert.False(Drawn(canvas, 0, 7));
    }

    [Theory]
    [InlineData(true, true)]
    [InlineData(false, false)]
    public void GraphClampsOrClipsValuesPastTheScale(bool enableOverflow, bool drawnAtEdge)
    {
        RawImage canvas = new GameObject("LineCanvas").AddComponent<RawImage>();
        // x = 5 over 0..10 on an 11-pixel width is column 5. y = 500 lies past 0..100, so the row
        // 7 pixel is drawn only with overflow enabled.
        var grapher = new StaticGraph(canvas, 11, 8, Source(0, 0, 0, 10, 0, 100), enableOverflow);
        grapher.DrawPoint(Source(5, 500, 0, 10, 0, 100), false);
        Assert.Equal(drawnAtEdge, Drawn(canvas, 5, 7));
    }

    [Fact]
    public void GraphWithoutScalePutsADegenerateRangeInTheMiddle()
    {
        RawImage canvas = new GameObject("LineCanvas").AddComponent<RawImage>();
        var grapher = new StaticGraph(canvas, 11, 9, null, false);
        // x spans 3..3 and the y range is inverted, so neither axis has a width; the point is
        // expected at the middle pixel (5, 4).
        grapher.DrawGraph(Source(3, 3, 3, 3, float.PositiveInfinity, float.NegativeInfinity), false);
        Assert.True(Drawn(canvas, 5, 4));
    }

    [Fact]
    public void HtmlPlainTextKeepsLineBreaksAndLinksTakeEitherQuote()
    {
        var page = new GameObject("HtmlPage");
        var content = page.AddComponent<HtmlContentControler>();
        // htmlText is private, so reflection sets it before the first frame runs.
        typeof(HtmlContentControler).GetField("htmlText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(content,
            "Hello  <b>world</b><br/><a href=\"link1\"><img src='x'/></a><p align=center>Go <a href='link2'>on</a> &amp; on</p>");
        HtmlControler html = Child("Html", page.transform).AddComponent<HtmlControler>();
        Engine.RunFrame(0.1f);

        // The double space collapses, br becomes a line break, tags and the picture drop out and
        // &amp; decodes; links keep document order with either quote.
        Assert.Equal("Hello world\nGo on & on", html.PlainText);
        Assert.Equal(new[] { "link1", "link2" }, html.Links);
    }
}
