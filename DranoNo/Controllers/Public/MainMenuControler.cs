/*
 * Obsolete main menu handlers: Start loads the scene at build index 1 and Exit quits.
 */
using UnityEngine;

namespace DranoNo.Controllers.Public
{
    [System.Obsolete("The main menu is currently disabled")]
	public class MainMenuControler : MonoBehaviour 
	{
        public void StartButtonPressed()
        {
            Application.LoadLevel(1);
        }

        public void ExitButtonPressed()
        {
            Application.Quit();
        }
	}
}
