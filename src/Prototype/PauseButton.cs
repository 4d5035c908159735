/*
 * Button that sets pause on or off, as given by its pause field.
 */
using UnityEngine;

namespace Prototype
{
    public class PauseButton : ButtonClickHandler
    {
        public bool pause;

        protected override void OnButtonClick()
        {
            PauseManager.SetPause(pause);
        }
    }
}
