/*
 * Splits a content's model variables over two side bars, inputs on the left and outputs on the
 * right. It also sets both bar headers from one name and shows, hides or clears both bars
 * together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DranoNo.ModelInterface;
using DranoNo.ModelInterface.ModelVariables;
using DranoNo.Utils.Exceptions;

namespace DranoNo.Controllers.Private
{
    public sealed class ParameterBarControler : MonoBehaviour
    {
        public SideBarControler leftBar;
        public SideBarControler rightBar;
        public ModelVariableProvider modelVariableProvider;

        /// <summary>
        /// Appended to the content name, so "Pump" gives the headers "Pump - Inputs" and "Pump -
        /// Outputs".
        /// </summary>
        private static string LEFT_BAR_HEADER_SUFX = " - Inputs";
        private static string RIGHT_BAR_HEADER_SUFX = " - Outputs";


        public void HideBars()
        {
            this.leftBar.SetActive(false);
            this.rightBar.SetActive(false);
        }

        public void ShowBars()
        {
            this.leftBar.SetActive(true);
            this.rightBar.SetActive(true);
        }

        public void SetName(string name)
        {
            this.leftBar.SetHeader(name + ParameterBarControler.LEFT_BAR_HEADER_SUFX);
            this.rightBar.SetHeader(name + ParameterBarControler.RIGHT_BAR_HEADER_SUFX);
        }

        public void AddVariable(ModelVariable var)
        {
			// Only variables of type output go right. Interval, select and boolean variables go
			// left. Text and graph output variables are built with the output type, so they land
			// on the right.
			if (var.variableType != ModelVariable.variableTypes.output) 
			{ 
				this.leftBar.AddVariable(var); 
			} 
			else 
			{ 
        		this.rightBar.AddVariable(var); 
        	}
        }

		/// <summary>
		/// Appends to what the bars already hold. Call RemoveVariables first when switching
		/// content, so the bars list only the new content's variables.
		/// </summary>
		public void AddVariables(ModelVariableProvider varsContainer)
		{
			// Get params for new content
			IEnumerable<ModelVariable> varList = varsContainer.GetAllVariables();
			
			foreach (ModelVariable param in varList)
			{
				// Add the variable
				this.AddVariable(param);
			}
		}

		public void RemoveVariables()
		{
			this.leftBar.RemoveAllVariables();
			this.rightBar.RemoveAllVariables();
		}

        public void ResetVariables()
        {
        }
    }
}
