using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DranoNo.Controllers.Public;
using DranoNo.CustomContent.AcidBase;

namespace Host
{
    /// <summary>
    /// The water content (auto-ionisation, Page01): two beakers with their levels, overflow marks and
    /// labels, the flow indicators, the pH label and three graphs against pH, run by AcidBaseControler
    /// on the model variables of AcidBaseVariableProvider.
    /// </summary>
    public partial class Scene
    {
        /// <summary>Beaker width of the default size "1" (AcidBaseControler's width for option 1).</summary>
        const float BeakerWidth = 95, BeakerHeight = 150;

        /// <summary>Size of each graph; its texture takes this size.</summary>
        const float GraphWidth = 200, GraphHeight = 100;

        /// <summary>The graphs' x axis: pH 5 to 9, as the curve run sweeps it.</summary>
        static readonly string[] PHAxis = { "5", "6", "7", "8", "9" };

        static partial void AddMoreContents(List<Func<Scene, GameObject>> builders)
        {
            // Before the closing reading.
            builders.Insert(builders.IndexOf(Reading), Water);
        }

        static GameObject Water(Scene s)
        {
            // Unity updates behaviours in the order they were enabled: the content's provider before the
            // slots it makes. A slider slot's Update writes the provider's value into its slider, so the
            // provider must copy a dragged amount first; the stand-in's loop goes in scene order, so the
            // contents go before the parameter bars.
            s.Canvas.transform.Find("ParameterBars").SetParent(s.Canvas.transform);

            GameObject c = s.Content("AcidBase");
            Set(c.GetComponent<ContentController>(), "contentName", "Water: H₂O ⇄ H⁺ + OH⁻", "hasModel", true, "modelName", "Water");
            c.AddComponent<AcidBaseVariableProvider>();
            var ab = c.AddComponent<AcidBaseControler>();

            Transform beakers = Obj("Beakers", c.transform, 300, BeakerHeight).transform;
            Set(ab, "HBeaker", Beaker("HBeaker", beakers, "H", "H⁺", out Slider hLevel, out Image hOverflow, out Text hLabel), "HLevel", hLevel,
                "HOverflow", hOverflow, "HLabel", hLabel,
                "OHBeaker", Beaker("OHBeaker", beakers, "OH", "OH⁻", out Slider ohLevel, out Image ohOverflow, out Text ohLabel), "OHLevel", ohLevel,
                "OHOverflow", ohOverflow, "OHLabel", ohLabel,
                "HFlow", Obj("HFlow", beakers).AddComponent<Image>(), "OHFlow", Obj("OHFlow", beakers).AddComponent<Image>(),
                "H2OLabel", Label("H2OLabel", beakers, "H<size=12>2</size>O"), "PHLabel", Label("PHLabel", beakers, ""));

            Set(ab, "TGraph", Graph("TGraph", c.transform, "c (mol/l)", new[] { "0", "5e-6", "1e-5" }),
                "RGraph", Graph("RGraph", c.transform, "log c", new[] { "-9", "-7", "-5" }),
                "LGraph", Graph("LGraph", c.transform, "pH, pOH", new[] { "5", "7", "9" }));
            return c;
        }

        /// <summary>A beaker: its level (shown, not dragged), the overflow mark and the ion's label.</summary>
        static RectTransform Beaker(string name, Transform parent, string ion, string text, out Slider level, out Image overflow, out Text label)
        {
            GameObject b = Obj(name, parent, BeakerWidth, BeakerHeight);
            level = Obj(ion + "Level", b.transform).AddComponent<Slider>();
            level.interactable = false;
            overflow = Obj(ion + "Overflow", b.transform).AddComponent<Image>();
            label = Label(ion + "Label", b.transform, text);
            return (RectTransform)b.transform;
        }

        /// <summary>A graph against pH: axis names, value labels and the canvas its lines are drawn on.</summary>
        static StaticGraphControler Graph(string name, Transform parent, string yName, string[] yValues)
        {
            GameObject g = Obj(name, parent, GraphWidth, GraphHeight);
            var graph = g.AddComponent<StaticGraphControler>();
            Label("XLabel", g.transform, "");
            Label("YLabel", g.transform, "");
            Transform holder = Obj("LineCanvasHolder", g.transform, GraphWidth, GraphHeight).transform;
            Obj("LineCanvas", holder, GraphWidth, GraphHeight).AddComponent<RawImage>();
            Obj("XValueLabels", holder);
            Obj("YValueLabels", holder);
            Set(graph, "xDefaultLabel", "pH", "yDefaultLabel", yName, "xValueLabels", PHAxis, "yValueLabels", yValues);
            return graph;
        }
    }
}
