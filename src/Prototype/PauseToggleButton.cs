/*
 * Button that flips the pause state through PauseManager.
 */
using UnityEngine;

namespace Prototype
{
    public class PauseToggleButton : ButtonClickHandler
    {
        protected override void OnButtonClick()
        {
            PauseManager.TogglePause();
        }
    }
}
