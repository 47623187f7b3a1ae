/*
 * Runs the front end end to end through a Session with simulated time, which takes text commands:
 * click, type, key, swipe, wait, link and resize. Show prints the scene as one line of path, colon
 * and description per object, and At searches those lines. Do requires each command to answer with
 * an empty string, and Dispose fails a test after which Engine holds errors. The scene, view
 * service and tick are static, so the assembly attribute turns off parallel runs.
 */
using System;
using System.Linq;
using System.Reflection;
using DranoNo.Controllers.Public;
using DranoNo.CustomContent.AcidBase;
using DranoNo.Utils.Graphs;
using DranoNo.ModelInterface.ModelVariables;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Unity stand-in, the view service and its rendering tick are static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The front end's jobs, driven through the host's commands on 005's own controllers. The Unity
/// stand-in is one static scene, so every test class that builds one belongs to this collection.
/// </summary>
[Collection("Unity scene")]
public class FrontEndTests : IDisposable
{
    /// <summary>
    /// The action bar's button sets are instantiated copies, hence (Clone) in their paths.
    /// </summary>
    const string Bar = "Canvas/CommandBar/";
    const string Next = Bar + "MainBar/NextButton", Prev = Bar + "MainBar/PrevButton", Hide = Bar + "HideButton";
    const string Plain = Bar + "ActionBar/PlainActions(Clone)/LayoutHolder/";
    const string Question = Bar + "ActionBar/QuestionActions(Clone)/LayoutHolder/";

    readonly Session s = new Session(realTime: false);

    /// <summary>No Start or Update threw during the test.</summary>
    public void Dispose() { Assert.Empty(Engine.Errors); }

    /// <summary>What show prints for the object at path (the first line of it), or null when it is not shown.</summary>
    string At(string path)
    {
        // The prefix ends in ": ", so "Canvas/CommandBar" matches its own line but not its
        // children's lines. Gives null when no line matches.
        string prefix = path + ": ";
        return s.Show().Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).FirstOrDefault();
    }

    string Title() { return At(Bar + "MainBar/MainMessage"); }

    void Do(params string[] commands) { foreach (string c in commands) Assert.Equal("", s.Execute(c)); }

    ContentController Content(string name) { return s.Scene.Content(name).GetComponent<ContentController>(); }

    /// <summary>
    /// Jumps without any button or swipe, then issues wait 0 without checking its answer.
    /// </summary>
    void ShowContent(string name) { s.Scene.Navigation.ShowContent(s.Scene.Content(name), 0); s.Execute("wait 0"); }

    [Fact]
    public void NavigationMovesOnAndBackAndRestoresTheState()
    {
        // On the first screen Prev is disabled and a click on it is refused; escape and a right
        // swipe change nothing.
        Assert.Equal("\"Acids and bases\"", Title());
        Assert.Equal("button \"Prev\" (cannot be clicked)", At(Prev));
        Assert.Equal(Prev + " cannot be used now\n", s.Execute("click " + Prev));
        Do("key escape", "swipe right");
        Assert.Equal("\"Acids and bases\"", Title());

        Do("click " + Next);
        Assert.Equal("\"Question\"", Title());
        Do("type " + Question + "Answer 7", "click " + Question + "Check");
        Assert.Equal("\"Against the clock\"", Title());
        Do("swipe left");
        Assert.Equal("\"HTML page\"", Title());
        Do("swipe right");
        Assert.Equal("\"Against the clock\"", Title());
        // After swiping away and back, the countdown content reports state 1.
        Assert.Equal(1, Content("Countdown").GetState());
        // Prev returns to the question, and escape steps back once more to the first screen.
        Do("click " + Prev, "key escape");
        Assert.Equal("\"Acids and bases\"", Title());
        Assert.Equal("button \"Prev\" (cannot be clicked)", At(Prev));
    }

    [Fact]
    public void NextIsDisabledWithoutNextContentAndJumpsToObjectsWithoutContentAreIgnored()
    {
        // Reading has no next content, so Next is disabled and a left swipe is ignored.
        Do("click " + Plain + "B1");
        Assert.Equal("\"Reading\"", Title());
        Assert.Equal("button \"Next\" (cannot be clicked)", At(Next));
        Do("swipe left");
        Assert.Equal("\"Reading\"", Title());

        // Canvas carries no content, so this jump is ignored.
        s.Scene.Navigation.ShowContent(s.Scene.Canvas, 5);
        Do("key escape");
        Assert.Equal("\"Acids and bases\"", Title());
        Assert.Equal("button \"Prev\" (cannot be clicked)", At(Prev));
    }

    [Fact]
    public void ActionBarJumpsWithCustomLabelsAndKeepsTheUsersHiding()
    {
        Assert.Equal("\"Where to?\"", At(Plain + "TextHolder/MainText"));
        Assert.Equal("button \"A question\"", At(Plain + "B0"));
        Assert.Equal("button \"Reading\"", At(Plain + "B1"));
        Do("click " + Plain + "B1");
        Assert.Equal("\"Reading\"", Title());
        Assert.Equal(2, Content("Reading").GetState());
        Assert.Null(At(Hide));

        // Back on the first screen the user hides the bar. A jump by B0 keeps it hidden, and a
        // second Hide click shows it again.
        Do("key escape", "click " + Hide);
        Assert.Equal("animation CommandBarHide", At("Canvas/CommandBar"));
        Do("click " + Plain + "B0");
        Assert.Equal("\"Question\"", Title());
        Assert.Equal("animation CommandBarHide", At("Canvas/CommandBar"));
        Do("click " + Hide);
        Assert.Equal("animation CommandBarShow", At("Canvas/CommandBar"));
    }

    [Fact]
    public void TextQuestionMovesOnOnlyForTheExactAnswerAndKeepsIt()
    {
        // 7.0 is refused although it equals 7 numerically: the screen stays and the input turns
        // red, keeping that text and colour after leaving and coming back.
        Do("click " + Next, "type " + Question + "Answer 7.0", "click " + Question + "Check");
        Assert.Equal("\"Question\"", Title());
        Assert.Equal("input \"7.0\" colour #FF0000", At(Question + "Answer"));

        Do("click " + Next, "click " + Prev);
        Assert.Equal("input \"7.0\" colour #FF0000", At(Question + "Answer"));
        Do("type " + Question + "Answer 7", "click " + Question + "Check");
        Assert.Equal("\"Against the clock\"", Title());
        // Escape steps back to the passed question, whose input keeps 7 in its normal colour.
        Do("key escape");
        Assert.Equal("input \"7\" colour #323232", At(Question + "Answer"));
    }

    [Fact]
    public void CountdownAndStopwatchRunPerScreenAndTheCountdownJumpsOnce()
    {
        Assert.Null(At(Bar + "MainBar/TimerLabel"));
        Assert.Null(At(Bar + "MainBar/StopWatchLabel"));
        Do("click " + Next, "wait 3");
        Assert.Null(At(Bar + "MainBar/TimerLabel"));
        Assert.Equal("\"Time spent: 00:03\"", At(Bar + "MainBar/StopWatchLabel"));

        // The countdown starts at 30, so 5 seconds leave 25. Leaving and returning restarts both
        // clocks.
        Do("click " + Next, "wait 5");
        Assert.Equal("\"Time left: 00:25\"", At(Bar + "MainBar/TimerLabel"));
        Assert.Equal("\"Time spent: 00:05\"", At(Bar + "MainBar/StopWatchLabel"));
        Do("click " + Prev, "click " + Next);
        Assert.Equal("\"Time left: 00:30\"", At(Bar + "MainBar/TimerLabel"));
        Assert.Equal("\"Time spent: 00:00\"", At(Bar + "MainBar/StopWatchLabel"));

        // After 31 seconds the countdown jumps to Reading. Another 31 seconds there brings no
        // further jump, and Prev still returns to the countdown screen.
        Do("wait 31");
        Assert.Equal("\"Reading\"", Title());
        Assert.Null(At(Bar + "MainBar/TimerLabel"));
        Do("wait 31", "click " + Prev);
        Assert.Equal("\"Against the clock\"", Title());
    }

    [Fact]
    public void ContentForcesScreenOrientationElseAutoRotation()
    {
        // The countdown screen forces portrait. The next screen forces nothing, so the orientation
        // falls back to auto-rotation.
        Do("click " + Next, "click " + Next);
        Assert.StartsWith("screen 800x600 Portrait\n", s.Show());
        Do("click " + Next);
        Assert.StartsWith("screen 800x600 AutoRotation\n", s.Show());
    }

    [Fact]
    public void HtmlPagesShowInlineAndFileTextAndTheirLinksAct()
    {
        ShowContent("HtmlPage");
        Assert.Contains("Click the picture: each click adds a line.", s.Show());
        Assert.Contains("links: link1 link2", s.Show());
        // Each link1 adds a counted line (1 time, then 2 times). link2 replaces the page with one
        // whose only link, link3, returns to the first screen.
        Do("link link1", "link link1");
        Assert.Matches(@"Change this page\n(.|\n)*picture 1 time\.(.|\n)*picture 2 times\.", s.Show());
        Do("link link2");
        Assert.DoesNotContain("Click the picture", s.Show());
        Assert.Contains("links: link3", s.Show());
        Do("link link3");
        Assert.Equal("\"Acids and bases\"", Title());

        ShowContent("Reading");
        Assert.Contains("pH = -log[H+]: pure water at 25 °C has pH 7.", s.Show());
    }

    [Fact]
    public void ObsoleteMainMenuAsksTheEngineToLoadAndQuit()
    {
        Do("click Canvas/MainMenu/StartButton", "click Canvas/MainMenu/ExitButton");
        Assert.Equal(new[] { "Application.LoadLevel(1)", "Application.Quit()" }, Engine.ApplicationRequests);
    }

    [Fact]
    public void SliderSlotClampsRoundsAndRaisesOnlyOnAChange()
    {
        var variable = new ModelIntervalVariable("x", "x", 5f, 0f, 10f, false);
        Slider slider = variable.GetSlotIntervalControler().slider;
        int raised = 0;
        variable.GetSlotIntervalControler().GetOnFloatValueChangedEvent().AddListener(v => raised++);

        // 20 clamps to 10 and raises once, and the same 20 again raises nothing. Lowering the
        // maximum to 7.6 pulls the value down, and integer mode rounds it to 8; each of these
        // changes raises.
        variable.GetSlotIntervalControler().SetNewValue(20f);
        variable.GetSlotIntervalControler().SetNewValue(20f);
        Assert.Equal((10f, 1), (slider.value, raised));
        variable.GetSlotIntervalControler().SetMaxValue(7.6f);
        Assert.Equal((7.6f, 2), (slider.value, raised));
        variable.GetSlotIntervalControler().ToggleIntegers(true);
        Assert.Equal((8f, 3), (slider.value, raised));
        // The text is expected to show 20, the last value asked for, not the slider's 8.
        Assert.Equal("2.000E+1", variable.GetSlotIntervalControler().GetValueText());
    }
    [Fact]
    public void StaticGraphShowsASingleXLabelClearsWhenEmptyAndScalesByTheFirstSourceAfterAResize()
    {
        GameObject water = s.Scene.Content("AcidBase");
        water.GetComponent<AcidBaseControler>().enabled = false;        // the graph gets only this test's sources
        var graph = water.transform.Find("TGraph").GetComponent<StaticGraphControler>();
        // xValueLabels is private; reflection sets a single label "7" before the screen first
        // shows.
        typeof(StaticGraphControler).GetField("xValueLabels", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(graph, new[] { "7" });
        ShowContent("AcidBase");
        Assert.Equal("\"7\"", At("Canvas/Contents/AcidBase/TGraph/LineCanvasHolder/XValueLabels/StaticGraphXAxisValueLabel(Clone)"));
        graph.RemoveAllLines();
        graph.RemoveAllPoints();
        Do("wait 0.2", "resize 600 800", "wait 0.2");                    // the size is checked every 10 frames

        graph.AddPoint(new StaticGraphDataSource(new[] { new StaticGraphPoint(0, 0) }, 0, 1, 0, 1, 1, Color.red));
        graph.AddPoint(new StaticGraphDataSource(new[] { new StaticGraphPoint(1, 1) }, 0, 2, 0, 2, 1, Color.blue));
        // In the first source's scale the second point is the top right corner, not the middle.
        var texture = (Texture2D)water.transform.Find("TGraph/LineCanvasHolder/LineCanvas").GetComponent<RawImage>().texture;
        Color32[] pixels = texture.GetPixels32();
        // With rows running from the bottom, as GetPixels32 orders them in Unity, the last index
        // is the top right pixel. The middle index is row (height - 1) / 2 times width, plus
        // column (width - 1) / 2.
        Assert.Equal((Color32)Color.blue, pixels[texture.width * texture.height - 1]);
        Assert.Equal((Color32)Color.clear, pixels[(texture.height - 1) / 2 * texture.width + (texture.width - 1) / 2]);
    }
}
