/*
 * Dialogue panel that follows PauseManager. It shows while paused, tracks OnPause events, and
 * unpauses when its blocker is clicked instead of only hiding. Escape toggles pause when
 * show_on_esc is set, and disabling the panel lifts any pause. Application pause events pause the
 * game only after IgnoreApplicationPause(false).
 */
using UnityEngine;

namespace Prototype
{
    public class PausePanel : DialoguePanel
    {
        public bool show_on_esc = true;
        bool ignore_application_pause = true;

        protected override void OnEnable()
        {
            base.OnEnable();
            // base.OnEnable has just hidden the panel instantly; this shows it with animation if
            // the game is already paused.
            ShowPannel(PauseManager.IsPaused());
            PauseManager.OnPause += OnPause;
            if (show_on_esc)
            {
                KeyListener.AddKey(KeyCode.Escape);
                KeyListener.OnKeyPressed += KeyListener_OnKeyPressed;
            }            
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            PauseManager.OnPause -= OnPause;
            if (PauseManager.IsPaused())
                PauseManager.SetPause(false);
            if (show_on_esc)
                KeyListener.OnKeyPressed -= KeyListener_OnKeyPressed;
        }

        void KeyListener_OnKeyPressed(KeyCode key)
        {
            if (key == KeyCode.Escape)
                PauseManager.TogglePause();
        }

        void OnPause(bool pause)
        {
            ShowPannel(pause);
        }

        protected override void OnBlockerClick()
        {
            PauseManager.SetPause(false);
        } 

        void OnApplicationPause(bool pause)
        {
            if (!ignore_application_pause && pause)
                PauseManager.SetPause(true);
        }

        public void IgnoreApplicationPause(bool param)
        {
            ignore_application_pause = param;
        }
    }
}
