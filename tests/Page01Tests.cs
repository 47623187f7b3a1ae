using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using DranoNo.CustomContent.AcidBase;
using DranoNo.ModelInterface.ModelVariables;
using Host;
using Tortaria.Controls.ViewAbstraction;
using Tortaria.Presentation.Acidbase;
using Tortaria.ViewModels;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The water content (Page01 joined to the AcidBase content) run by the host as a user would; its
/// reactions run in real time, so the tests wait for them.
/// </summary>
[Collection("Unity scene")]
public class Page01Tests : IDisposable
{
    const string Water = "Canvas/Contents/AcidBase/";
    const string Beakers = Water + "Beakers/";
    const string HSlider = "Canvas/ParameterBars/LeftBar/InteractSliderSlot(Clone)#1/Slider";
    const string OHSlider = "Canvas/ParameterBars/LeftBar/InteractSliderSlot(Clone)#2/Slider";

    readonly Session s = new Session();

    public Page01Tests()
    {
        // The provider reads the curves at its first Update; in Unity the curve run ends well inside the
        // frame that showed the content, here it may take longer the first time (compiling the solver),
        // so this first run completes on its worker and the test waits for it. Later runs complete on
        // the main thread's context (Engine.Reset installs it), at the start of a frame, as in Unity.
        SynchronizationContext unity = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        s.Scene.Navigation.ShowContent(s.Scene.Content("AcidBase"), 0);
        var clock = Stopwatch.StartNew();
        while (Vm.GraphH.TimeRange.IsEmpty && clock.Elapsed.TotalSeconds < 20) Thread.Sleep(5);
        SynchronizationContext.SetSynchronizationContext(unity);
        s.Execute("wait 0");
    }

    /// <summary>No Start or Update threw during the test.</summary>
    public void Dispose() { Assert.Empty(Engine.Errors); }

    AcidBaseVariableProvider Provider { get { return s.Scene.Content("AcidBase").GetComponent<AcidBaseVariableProvider>(); } }

    /// <summary>The page view model, which the provider keeps to itself.</summary>
    Page01ViewModel Vm { get { return (Page01ViewModel)typeof(AcidBaseVariableProvider).GetField("vm", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Provider); } }

    float Value(string variable) { return (float)Provider.GetVariableValue(variable); }

    Slider SliderOf(string variable) { return ((ModelIntervalVariable)Provider.GetVariable(variable)).GetSlotIntervalControler().slider; }

    /// <summary>What show prints for the object at path (its first line), or null when it is not shown.</summary>
    string At(string path)
    {
        string prefix = path + ": ";
        return s.Show().Split('\n').Where(l => l.StartsWith(prefix)).Select(l => l.Substring(prefix.Length)).FirstOrDefault();
    }

    /// <summary>The text picture show prints for the RawImage at path.</summary>
    string PictureAt(string path)
    {
        string[] lines = s.Show().Split('\n');
        int i = Array.IndexOf(lines, path + ": picture");
        Assert.True(i >= 0, "no picture at " + path);
        return string.Join("\n", lines.Skip(i + 1).TakeWhile(l => l.StartsWith("  |")));
    }

    /// <summary>Frames, with real time passing, until done (the runs advance with real time; frames come 1/60 s apart).</summary>
    void RunUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            s.Execute("wait 0");
        }
    }

    void RunEnded() { RunUntil(() => SliderOf("H").interactable); }

    /// <summary>A click on option n of a select slot.</summary>
    void Select(string variable, int option)
    {
        GameObject slot = Provider.GetVariable(variable).GetSlotComponent();
        slot.transform.Find("Buttons").GetChild(option).GetComponent<Button>().OnPointerClick(new PointerEventData());
        s.Execute("wait 0");
    }

    [Fact]
    public void ReleasedSliderRunsTheReactionWithLockedSlidersAndUnlocksThemAtTheEndAmounts()
    {
        // The run from the start amount (1E-06, the top) is under way, a frame (1/60 s) in: the level is locked.
        Assert.EndsWith(" in [0, 1E-06] (locked)", At(Beakers + "HBeaker/HLevel"));
        RunEnded();
        Assert.Equal("image hidden", At(Beakers + "HBeaker/HOverflow"));
        float h0 = Value("H"), oh0 = Value("OH");
        Assert.Equal(1e-14, (double)h0 * oh0, 1e-16);

        Assert.Equal("", s.Execute("drag " + HSlider + " 9.5e-7"));
        Assert.False(SliderOf("H").interactable);
        Assert.False(SliderOf("OH").interactable);
        Assert.Equal("slider 9.5E-07 in [0, 1E-06] (locked)", At(Beakers + "HBeaker/HLevel"));
        RunEnded();
        float h = Value("H"), oh = Value("OH");
        // The added H+ takes OH- with it: both fall by the same amount down to the ion product.
        Assert.Equal(9.5e-7 - h, oh0 - oh, 2e-10);
        Assert.Equal(1e-14, (double)h * oh, 2e-16);
        Assert.Equal(h, SliderOf("H").value);
        Assert.Equal(oh, SliderOf("OH").value);
        Assert.Equal((-Math.Log10(h)).ToString("f1"), At(Beakers + "PHLabel").Trim('"'));
        Assert.Equal(0, Value("Speed"));
        // The flow indicators turned with the reaction speed, in opposite directions.
        Transform flows = s.Scene.Content("AcidBase").transform.Find("Beakers");
        Assert.True(flows.Find("HFlow").localEulerAngles.z < 0);
        Assert.True(flows.Find("OHFlow").localEulerAngles.z > 0);

        Assert.Equal("", s.Execute("drag " + OHSlider + " 5e-8"));
        Assert.Equal("slider 5E-08 in [0, 1E-06] (locked)", At(Beakers + "OHBeaker/OHLevel"));
        RunEnded();
        Assert.Equal(5e-8 - Value("OH"), h - Value("H"), 2e-10);
        Assert.Equal(1e-14, (double)Value("H") * Value("OH"), 2e-16);
    }

    [Fact]
    public void RunReachingExactRestEndsAndTheNextDragRunsAgain()
    {
        RunEnded();
        Select("Hwidth", 0);
        Select("OHwidth", 0);
        // Near 1E-05 the reaction settles within the run until H·OH == Kw exactly, where derH is 0.
        s.Execute("drag " + HSlider + " 9e-6");
        RunEnded();
        Assert.Equal(1e-14, (double)Value("H") * Value("OH"), 2e-16);
        Assert.Equal("", s.Execute("drag " + HSlider + " 5e-6"));
        RunEnded();
        Assert.Equal(1e-14, (double)Value("H") * Value("OH"), 2e-16);
    }

    [Fact]
    public void GraphsShowTheCurvesAndThePointsMoveWithTheRun()
    {
        RunEnded();
        foreach (string graph in new[] { "TGraph", "RGraph", "LGraph" })
        {
            string picture = PictureAt(Water + graph + "/LineCanvasHolder/LineCanvas");
            Assert.True(picture.Contains('r'), graph + "\n" + picture);
            Assert.Contains('b', picture);
        }
        double x0 = Provider.OHLogPoint.Points[0].X, y0 = Provider.OHLogPoint.Points[0].Y;
        Assert.Equal(-Math.Log10(Value("H")), x0, 1e-3);
        Assert.Equal(Math.Log10(Value("OH")), y0, 1e-3);

        s.Execute("drag " + HSlider + " 9.9e-7");
        RunEnded();
        Assert.True(Provider.OHLogPoint.Points[0].X < x0);
        Assert.True(Provider.OHLogPoint.Points[0].Y < y0);
    }

    [Fact]
    public void BeakerSizeRescalesBeakerAndSlider()
    {
        Select("Hwidth", 0);
        Assert.Equal(130f, ((RectTransform)s.Scene.Content("AcidBase").transform.Find("Beakers/HBeaker")).rect.width);
        Assert.Equal(1e-5f, SliderOf("H").maxValue);
        Assert.Equal(1e-5f, Value("Hmax"));

        Select("Hwidth", 2);
        Assert.Equal(10f, ((RectTransform)s.Scene.Content("AcidBase").transform.Find("Beakers/HBeaker")).rect.width);
        Assert.Equal(1e-7f, SliderOf("H").maxValue);
        Assert.Equal("image shown", At(Beakers + "HBeaker/HOverflow"));
        Assert.Equal(1e-6f, SliderOf("OH").maxValue);
    }

    [Fact]
    public void TemperatureChangesTheIonProductAndKeepsThePreviousOHCurveInGrey()
    {
        RunEnded();
        // The sliders stay free meanwhile: the run ends when the ion product reaches the new Kw,
        // and the curves are redrawn when their own run ends.
        TimePointsData curve = Vm.GraphOH.TimePointsData;
        Select("Temperature", 1);
        RunUntil(() => Math.Abs((double)Value("H") * Value("OH") - 2.5e-14) < 5e-16 && Vm.GraphOH.TimePointsData != curve);
        // Back at 25 °C the curve drawn at 37 °C stays, in grey.
        curve = Vm.GraphOH.TimePointsData;
        Select("Temperature", 0);
        RunUntil(() => Math.Abs((double)Value("H") * Value("OH") - 1e-14) < 2e-16 && Vm.GraphOH.TimePointsData != curve);
        string picture = PictureAt(Water + "TGraph/LineCanvasHolder/LineCanvas");
        Assert.True(picture.Contains('g'), picture);
    }

    [Fact]
    public void PositiveIonChangesLabelsAndReaction()
    {
        const string reaction = "Canvas/ParameterBars/RightBar/DisplayStringSlot(Clone)/Value";
        Assert.Equal("\"H<size=12>2</size>O  ⇄   H⁺ + OH⁻\"", At(reaction));
        Select("Hydronium", 1);
        Assert.Equal("\"H<size=12>3</size>O⁺\"", At(Beakers + "HBeaker/HLabel"));
        Assert.Equal("\"2H<size=12>2</size>O\"", At(Beakers + "H2OLabel"));
        Assert.Equal("\"2H<size=12>2</size>O  ⇄   H<size=12>3</size>O⁺ + OH⁻\"", At(reaction));
        Select("Hydronium", 0);
        Assert.Equal("\"H⁺\"", At(Beakers + "HBeaker/HLabel"));
    }

    [Fact]
    public void DilutionLowersTheSliderLimitsAfterTheNextRun()
    {
        const string dilution = "Canvas/ParameterBars/LeftBar/InteractBooleanSlot(Clone)/";
        RunEnded();
        // Without dilution the amounts cannot drop below those at the end of the run.
        Assert.Equal(Value("H"), Vm.LowerLimitH.Value, 1e-12);
        Assert.Equal(Value("OH"), Vm.LowerLimitOH.Value, 1e-12);
        Assert.Equal("\"Disabled\"", At(dilution + "Value"));
        s.Execute("click " + dilution + "Toggle");
        Assert.Equal("\"Enabled\"", At(dilution + "Value"));
        Assert.Equal(Value("H"), Vm.LowerLimitH.Value, 1e-12);

        s.Execute("drag " + HSlider + " 9.5e-7");
        RunEnded();
        Assert.Equal(1e-10, Vm.LowerLimitH.Value);
        Assert.Equal(1e-10, Vm.LowerLimitOH.Value);
    }

    [Fact]
    public void SidebarsShowTheModelsInputsLeftAndOutputsRightAndHideWithoutAModel()
    {
        Assert.Equal("\"Water - Inputs\"", At("Canvas/ParameterBars/LeftBar/Header"));
        Assert.Equal("\"Water - Outputs\"", At("Canvas/ParameterBars/RightBar/Header"));
        Assert.Equal("\"Reaction:\"", At("Canvas/ParameterBars/RightBar/DisplayStringSlot(Clone)/Label"));
        Assert.Equal("\"c(H):\"", At("Canvas/ParameterBars/LeftBar/InteractSliderSlot(Clone)#1/Label"));
        s.Execute("click Canvas/CommandBar/MainBar/NextButton");
        Assert.Null(At("Canvas/ParameterBars/LeftBar/Header"));
        Assert.Null(At("Canvas/ParameterBars/RightBar/Header"));
    }

    [Fact]
    public void GraphOutputSlotDrawsItsValue()
    {
        var v = new ModelGraphOutputVariable("pH", "pH", 10f);
        s.Scene.Canvas.GetComponentInChildren<DranoNo.Controllers.Private.ParameterBarControler>().AddVariable(v);
        v.SetFloatValue(7f);
        s.Execute("wait 0.1");
        Assert.Equal("\"7\"", At("Canvas/ParameterBars/RightBar/DisplayGraphSlot(Clone)/Value"));
        Assert.Contains("#", PictureAt("Canvas/ParameterBars/RightBar/DisplayGraphSlot(Clone)/GraphPanel"));
    }
}

/// <summary>The page's own rules: a drop starts from the slider's amount, and a restart is no end.</summary>
[Collection("Unity scene")]
public class Page01RulesTests
{
    readonly Page01ViewModel vm;

    public Page01RulesTests()
    {
        SynchronizationContext.SetSynchronizationContext(null);
        UnityViewServiceImpl.EnsureServiceInstance();
        vm = new Page01ViewModel();
    }

    void RunEnded()
    {
        var clock = Stopwatch.StartNew();
        while (!vm.EnableSliders.IsChecked)
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            Thread.Sleep(15);
            UnityTickProvider.ProvideTick(this);
        }
    }

    [Fact]
    public void DropStartsFromTheSliderAmountAndARestartIsNoEnd()
    {
        RunEnded();
        vm.bnd_sliH_value = 5e-7;
        vm.SliHDrop();
        Assert.False(vm.EnableSliders.IsChecked);
        UnityTickProvider.ProvideTick(this);
        Assert.Equal(5e-7, vm.H.Value, 1e-9);
        // Dropping again pauses the running run: that pause must not unlock the sliders.
        vm.bnd_sliOH_value = 2e-7;
        vm.SliOHDrop();
        Assert.False(vm.EnableSliders.IsChecked);
        RunEnded();
        Assert.Equal(1e-14, vm.H.Value * vm.OH.Value, 2e-16);
    }
}
