using UnityEngine;
using UnityEngine.UI;
using DranoNo.Controllers.Private;
using DranoNo.ModelInterface.SlotControlers;
using static Host.Scene;

namespace Host
{
    /// <summary>
    /// The prefabs: the two action bars the contents name, and those Resources.Load names (slots and
    /// utility widgets). Each is a factory, so every copy is built fresh.
    /// </summary>
    public class Prefabs
    {
        /// <summary>A message and two buttons with custom labels.</summary>
        public readonly GameObject PlainActions = Engine.Prefab("PlainActions", () =>
        {
            GameObject root = Obj("PlainActions", null, 600, 60);
            var c = root.AddComponent<ActionsPrefabControler>();
            Transform layout = Layout(root);
            Set(c, "buttons", new[] { Btn("B0", layout, "Go"), Btn("B1", layout, "Go") }, "customLabels", true);
            return root;
        });

        /// <summary>A message, an answer field and a Check button.</summary>
        public readonly GameObject QuestionActions = Engine.Prefab("QuestionActions", () =>
        {
            GameObject root = Obj("QuestionActions", null, 600, 60);
            var c = root.AddComponent<ActionsTextInputPrefabControler>();
            Transform layout = Layout(root);
            var input = Obj("Answer", layout).AddComponent<InputField>();
            // An InputField shows typed text only through its textComponent, so a child label is
            // made for it.
            input.textComponent = Label("Text", input.transform, "");
            // Opaque dark grey: 50 of 255 on each colour channel.
            input.textComponent.color = new Color32(50, 50, 50, 255);
            Set(c, "buttons", new[] { Btn("Check", layout, "Check") }, "answerInput", input);
            return root;
        });

        /// <summary>
        /// Both action bars share this layout: a LayoutHolder whose first child is TextHolder with
        /// MainText. Buttons and fields are added after the text.
        /// </summary>
        static Transform Layout(GameObject root)
        {
            GameObject layout = Obj("LayoutHolder", root.transform);
            Label("MainText", Obj("TextHolder", layout.transform).transform, "");
            return layout.transform;
        }

        public Prefabs()
        {
            // Each key must match exactly the path the contents pass to Resources.Load, or the
            // slot is not found.
            Resources.Register("SlotPrefabs/InteractSliderSlot", Engine.Prefab("InteractSliderSlot", () =>
            {
                // Slot's second argument decides whether a Value text is made. Of the slots here,
                // only the select slot has none.
                GameObject root = Slot<SlotIntervalControler>("InteractSliderSlot", true);
                Set(root.GetComponent<SlotIntervalControler>(), "Slider", Obj("Slider", root.transform).AddComponent<Slider>());
                return root;
            }));
            Resources.Register("SlotPrefabs/InteractSelectSlot", Engine.Prefab("InteractSelectSlot", () =>
            {
                GameObject root = Slot<SlotSelectControler>("InteractSelectSlot", false);
                Set(root.GetComponent<SlotSelectControler>(), "buttonPanel", Obj("Buttons", root.transform));
                return root;
            }));
            Resources.Register("SlotPrefabs/InteractBooleanSlot", Engine.Prefab("InteractBooleanSlot", () =>
            {
                GameObject root = Slot<SlotBooleanControler>("InteractBooleanSlot", true);
                Set(root.GetComponent<SlotBooleanControler>(), "toggle", Obj("Toggle", root.transform).AddComponent<Toggle>());
                return root;
            }));
            // The string slot needs nothing beyond what Slot builds.
            Resources.Register("SlotPrefabs/DisplayStringSlot", Engine.Prefab("DisplayStringSlot", () => Slot<SlotTextControler>("DisplayStringSlot", true)));
            Resources.Register("SlotPrefabs/DisplayGraphSlot", Engine.Prefab("DisplayGraphSlot", () =>
            {
                GameObject root = Slot<SlotGraphControler>("DisplayGraphSlot", true);
                Obj("GraphPanel", root.transform, 180, 60).AddComponent<RawImage>();
                return root;
            }));
            Resources.Register("UtilityPrefabs/SelectButton", Engine.Prefab("SelectButton", () => Btn("SelectButton", null, "").gameObject));
            Resources.Register("UtilityPrefabs/StaticGraphXAxisValueLabel", Engine.Prefab("StaticGraphXAxisValueLabel",
                () => Label("StaticGraphXAxisValueLabel", null, "").gameObject));
            Resources.Register("UtilityPrefabs/StaticGraphXAxisValueLabelPrimary", Engine.Prefab("StaticGraphXAxisValueLabelPrimary", () =>
            {
                // The primary x-axis label holds two texts, Label and RightLabel, where the plain
                // x-axis label is a single text.
                GameObject root = Obj("StaticGraphXAxisValueLabelPrimary", null);
                Label("Label", root.transform, "");
                Label("RightLabel", root.transform, "");
                return root;
            }));
        }

        /// <summary>A slot: its controller, a Label text and (if it has one) a Value text.</summary>
        static GameObject Slot<T>(string name, bool withValue) where T : SlotTextControler
        {
            GameObject root = Obj(name, null, 200, 40);
            // T is constrained to SlotTextControler, so every slot controller has the label and
            // valueText members set below.
            var c = root.AddComponent<T>();
            Set(c, "label", Label("Label", root.transform, ""));
            // Without a value, valueText is left unset.
            if (withValue) Set(c, "valueText", Label("Value", root.transform, ""));
            return root;
        }
    }
}
