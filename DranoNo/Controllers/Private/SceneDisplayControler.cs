/*
 * Shows one content screen at a time and keeps a back history in two parallel stacks, one for the
 * content controllers left behind and one for the state each had when it was left. Navigation
 * comes from the Escape key, left and right swipes, and the public ShowNextContent,
 * ShowPrevContent and ShowContent calls. Each switch hides the current content, pushes it and its
 * state, then calls RunContentRoutines. That method shows the new content, sets its state, and
 * refreshes the Next/Prev buttons, the command bar, the parameter bar and the screen orientation.
 * Start must run before any navigation, because it creates the stacks and finds both bars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DranoNo.Controllers.Public;
using DranoNo.Utils;

namespace DranoNo.Controllers.Private
{

    public class SceneDisplayControler : MonoBehaviour
    {
        
        /// <summary>
        /// First content shown; it must be assigned in the inspector, since Start calls ShowContent
        /// on it directly.
        /// </summary>
        [SerializeField]
        ContentController startingContentControler;

        /// <summary>
        /// Both bars are looked up in Start under this object's parent, so they must sit beside or
        /// below siblings of this object; if none is found the field stays null and the first bar
        /// call throws.
        /// </summary>
        CommandBarControler commandBarControler;
        ParameterBarControler parameterBarControler;

        ContentController currentContentControler; //current controller representing the currently displayed content

        // Stacks to remember screens which lead to the current one
        Stack<DranoNo.Controllers.Public.ContentController> previousContentControlers;
        /// <summary>
        /// Kept in step with previousContentControlers: every push and pop touches both, so the top
        /// state always belongs to the top controller.
        /// </summary>
        Stack<int> previousContentStates;

        SwipeDetector swipeDetector;

        void Start()
        {
            // Initializes the stacks
            previousContentControlers = new Stack<ContentController>();
            previousContentStates = new Stack<int>();

            // The starting content is shown but is not given a state or orientation here; those
            // are first set on a later navigation.
            currentContentControler = startingContentControler;

            // Adds a swipe detector, which can call a swipe event
            swipeDetector = gameObject.AddComponent<SwipeDetector>();
            swipeDetector.swipeEvent.AddListener(SwipeDetected);

            // Gets references to command- and parameter bar controlers
            commandBarControler = transform.parent.GetComponentInChildren<CommandBarControler>();
            parameterBarControler = transform.parent.GetComponentInChildren<ParameterBarControler>();

            // Content is shown before the bars are painted, because both bars read from
            // currentContentControler.
            InitContent();
            InitCommandBar();
            initParameterBar();

            // History is empty here, so Prev ends up disabled; Next depends only on the starting
            // content.
            toggleNextPrevButtons();

            
        }


        void Update()
        {
            // Escape works as a back key and is ignored when there is no history.
            if ((Input.GetKeyDown(KeyCode.Escape)) && (CheckPrevContent() == true))
            {
                ShowPrevContent();
            }
        }

        /// <summary>
        /// Displays previously defined next content of the current content
        /// </summary>
        public void ShowNextContent()
        {
            if ( CheckNextContent() == true )
            {
                currentContentControler.HideContent();
                
                int nextContentState = currentContentControler.GetNextContentState(); 

                previousContentControlers.Push(currentContentControler);
                // The outgoing state is saved so going back restores the screen as it was left.
                previousContentStates.Push(currentContentControler.GetState());
                currentContentControler = currentContentControler.GetNextContentControler();

                RunContentRoutines(nextContentState);
            }
        }

        /// <summary>
        /// Displays previously seen scene that leads to the current seen
        /// </summary>
        public void ShowPrevContent()
        {
            if (CheckPrevContent())
            {
                currentContentControler.HideContent();

                currentContentControler = previousContentControlers.Pop();
               
                // The state popped here pairs with the controller popped just above.
                RunContentRoutines(previousContentStates.Pop());
            }
        }

        /// <summary>
        /// Jumps to any content and records history like ShowNextContent, with the caller choosing
        /// the new state; an object without a ContentController is ignored with nothing hidden or
        /// pushed.
        /// </summary>
        public void ShowContent(GameObject content, int state) {
            // check if the argument has ContentController component
            if (content.GetComponent (typeof(ContentController)) == null) {
                return;
             }
            
            currentContentControler.HideContent();
            
            previousContentControlers.Push(currentContentControler);
            previousContentStates.Push(currentContentControler.GetState());
            currentContentControler = content.GetComponent(typeof(ContentController)) as ContentController;

            RunContentRoutines(state);
        }

        /// <summary>
        /// Right swipe goes back and left swipe goes forward; any other direction does nothing.
        /// </summary>
        void SwipeDetected(DranoNo.Utils.SwipeDirection.direction direction)
        {
            switch (direction)
            {
                // Swipe to right
                case DranoNo.Utils.SwipeDirection.direction.right:
                    ShowPrevContent();
                    break;

                // Swipe to left
                case DranoNo.Utils.SwipeDirection.direction.left:
                    ShowNextContent();
                    break;
            }
        }

        void InitContent()
        {
            currentContentControler.ShowContent();
        }

        void InitCommandBar()
        {
            commandBarControler.DisablePrevButton();
            repaintCommandBar();
        }

        void initParameterBar()
        {
            repaintParameterBar();
        }

        bool CheckNextContent()
        {
            // Next needs both a declared next content and an actual target controller.
            return ( currentContentControler.HasNextContent() && (currentContentControler.GetNextContentControler() != null));
        }

        bool CheckPrevContent()
        { 
            // Back is possible whenever any history exists, whatever the current content declares.
            return (previousContentControlers.Count > 0 );
        }

        /// <summary>
        /// Enables/disables Next/Prev buttons from the command bar, according to currentControler definitions
        /// </summary>
        void toggleNextPrevButtons()
        {
            if (CheckNextContent() == true)
            {
                commandBarControler.EnableNextButton();
            }
            else
            {
                commandBarControler.DisableNextButton();
            }

            if (CheckPrevContent() == true)
            {
                commandBarControler.EnablePrevButton();
            }
            else {
                commandBarControler.DisablePrevButton();
            }

        }

        /// <summary>
        /// Sets the state of the command bar in accord with the current content
        /// </summary>
        void repaintCommandBar()
        {
            commandBarControler.SetMainMessage(currentContentControler.GetContentName());
            // All action settings come from the current content, so switching content fully
            // replaces the command bar's actions and timers.
            commandBarControler.SetActions(currentContentControler.GetActionsPrefab(), currentContentControler.GetActionsMessage(), currentContentControler.GetActionsButtonTargets(), currentContentControler.GetActionsButtonTargetStates(), currentContentControler.GetActionsButtonLabels(), currentContentControler.GetActionsAnswers());
            commandBarControler.SetTimers(currentContentControler.HasTimer(), currentContentControler.GetTimerMinutes(), currentContentControler.GetTimerSeconds(), currentContentControler.HasStopWatch(), currentContentControler.GetTimerTarget(), currentContentControler.GetTimerTargetState());


        }

        
        /// <summary>
        /// Sets the state of the parameter bar (sliders for non specified variables) in accord to the current content
        /// </summary>
        void repaintParameterBar()
        {
            // Also runs from Start, so a starting content that has a model but no provider throws
            // during startup.
            if (currentContentControler.HasModel())
            {
                if (currentContentControler.GetModelVariableProvider() == null)
                {
                    throw new DranoNo.Utils.Exceptions.VariableProviderNotAttachedException(gameObject);
                }

                // Old sliders are removed first so variables from the previous content do not pile
                // up.
                parameterBarControler.RemoveVariables();
                parameterBarControler.ShowBars();
                parameterBarControler.SetName(currentContentControler.GetModelName());
                parameterBarControler.AddVariables(currentContentControler.GetModelVariableProvider());
            }
            else
            {
                parameterBarControler.RemoveVariables();
                parameterBarControler.HideBars();
            }
        }

        /// <summary>
        /// Gets content screen orientatin and fills it to unity screen orientation
        /// </summary>
        void ForceScreenOrientation()
        {
            ScreenOrientation screenOrientation = currentContentControler.GetScreenOrientation();
            // Unknown means the content sets no orientation, so the device may rotate freely.
            if (screenOrientation != ScreenOrientation.Unknown)
            {
                Screen.orientation = screenOrientation;
            }
            else
            {
                Screen.orientation = ScreenOrientation.AutoRotation;
            }

        }

        void RunContentRoutines(int state)
        {
            // State is set after the content is shown, and the bars are refreshed after that so
            // they reflect the new current content.
            currentContentControler.ShowContent();
            currentContentControler.SetState(state);
            toggleNextPrevButtons();
            repaintCommandBar();
            repaintParameterBar();
            ForceScreenOrientation();
        }

    }
}
