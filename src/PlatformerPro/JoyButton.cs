/*
 * Tracks whether an on-screen button is held: pointer down and up events set the stored state,
 * ButtonState reads it, and OnButtonStateChanged passes the current state to ButtonStateChanged
 * listeners through the shared buttonEventArgs object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PlatformerPro
{
    public class JoyButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        protected ButtonEventArgs buttonEventArgs;
        protected ButtonState buttonState = ButtonState.UP;
        public GameObject joystickGo;

        public virtual ButtonState ButtonState
        {
            get { return buttonState; }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            buttonState = ButtonState.DOWN;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            buttonState = ButtonState.UP;
        }

        #region ButtonState

        // Use this to catch the event when a button has been released from being pressed or held.
        public event System.EventHandler<ButtonEventArgs> ButtonStateChanged;

        public virtual void OnButtonStateChanged()
        {
            if (ButtonStateChanged != null)
            {
                // The same args object is reused for each raise, so it is updated with the current
                // state just before listeners are called.
                buttonEventArgs.UpdateButtonState(buttonState);
                ButtonStateChanged(this, buttonEventArgs);
            }
        }
        #endregion
    }
}
