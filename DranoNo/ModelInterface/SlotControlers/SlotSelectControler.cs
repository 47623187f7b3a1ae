/*
 * Builds a row of buttons from a label list and tracks which one is selected, firing an event with
 * the new index whenever the selection changes. The selected button's normal color turns grey and
 * all others white. A click selects by the button's sibling position under the panel. Initialise
 * must run before ToggleInteractable, which walks the button array.
 */
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Events;
using DranoNo.Utils.Events;

namespace DranoNo.ModelInterface.SlotControlers
{
    public class SlotSelectControler : SlotInteractiveControler
    {
        [SerializeField]
        GameObject buttonPanel;

        /// <summary>
        /// Handed out by GetOnSelectValueChangedEvent; listeners receive the new index.
        /// </summary>
        UnityEvent<int> selectedChanged = new SelectChangedEvent();

        int _selectedIndex = 0;

        Button[] buttons;

        Color hCol = new Color32(201, 201, 201, 255);

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Assigning the current value does nothing, so the first click on the initially
                // selected button fires no event.
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    selectedChanged.Invoke(_selectedIndex);
                    SetHighlitedButton(value);
                }
            }
        }

        private void SetHighlitedButton(int i)
        {
            // Before Initialise the index can still change and the event fires, but nothing is
            // highlighted.
            if (buttons == null) return;
            foreach (Button btn in buttons)
            {
                ColorBlock d = btn.colors;
                d.normalColor = Color.white;
                btn.colors = d;
            }
            // i must be a valid button index, or this throws.
            ColorBlock colorBlock = buttons[i].colors;
            colorBlock.normalColor = hCol;
            buttons[i].colors = colorBlock;
        }

        public void Initialise(string[] labels)
        {
            buttons = new Button[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                string label = labels[i];
                GameObject panelTab = (GameObject)Instantiate(Resources.Load("UtilityPrefabs/SelectButton"));
                panelTab.GetComponentInChildren<Text>().text = label;
                panelTab.transform.SetParent(buttonPanel.transform);

                Button b = panelTab.GetComponent<Button>();

                b.onClick.AddListener(() =>
                {
                    // Sibling index matches i only if the panel has no other children; e.g. one
                    // extra child first would make the first label report 1.
                    this.selectedIndex = b.gameObject.transform.GetSiblingIndex();
                });
                buttons[i] = b;
            }

            // Needs at least one label, since the current selection starts at 0 and is highlighted
            // here.
            SetHighlitedButton(selectedIndex);

        }

        public override UnityEvent<int> GetOnSelectValueChangedEvent()
        {
            return selectedChanged;
        }

        /// <summary>
        /// Toggles the interactability of the gameObjects selectable component
        /// </summary>
        /// <param name="interactable"></param>
        public override void ToggleInteractable(bool interactable)
        {
            foreach (Button btn in buttons)
            {
                btn.interactable = interactable;
            }
        }
    }
}
