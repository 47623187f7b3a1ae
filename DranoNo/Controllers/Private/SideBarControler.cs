using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using DranoNo.ModelInterface;
using DranoNo.ModelInterface.ModelVariables;

namespace DranoNo.Controllers.Private
{
    /// <summary>
    /// Holds the variable slots shown in one side bar. The slot list is created on first use.
    /// </summary>
    public class SideBarControler : MonoBehaviour
    {
        [SerializeField]
        Text header;

        [SerializeField]
        SideBarControler otherBar;

        // container for slots
        List<GameObject> slots;

        /// <summary>
        /// Initializes slots and adds a new variable slot defined in the argument
        /// </summary>
        /// <param name="var">New variable for the model</param>
        public void AddVariable(ModelVariable var)
        {
            // initialize slots variable
            initSlots();

            // The slot comes from the variable itself. A variable without a slot adds nothing.
            GameObject slot = var.GetSlotComponent();

            // add the new slot to the container
            if (slot != null)
            {
                slots.Add(slot);

                // Reparenting places the slot inside this bar's layout.
                slot.transform.SetParent(gameObject.transform);
                slot.SetActive(true);


            }
 
        }

        /// <summary>
        /// Removes all the slots which are instanced in the container
        /// </summary>
        public void RemoveAllVariables()
        {
            if (slots != null)
            {
                // Slots are deactivated and leave the list; they stay under this bar until added again.
                foreach (GameObject slot in slots)
                {
                    // deactivates the slots
                    slot.SetActive(false);
                   
                }
                slots.Clear();

            }
           
        }

        /// <summary>
        /// Sets the text for sidebars header
        /// </summary>
        /// <param name="header"> Displayed name of the sidebar</param>
        public void SetHeader(string header)
        {
            this.header.text = header;
        }

        /// <summary>
        /// Toggles whether the sidebar is active or not
        /// </summary>
        /// <param name="active"></param>
        public void SetActive(bool active)
        {
            // Affects the whole bar object, header included.
            gameObject.SetActive(active);
        }

        /// <summary>
        /// If the slot container is empty, create it
        /// </summary>
        void initSlots()
        {
            if (slots == null)
            {
                slots = new List<GameObject>();
            }
        }
    }
}
