using UnityEngine;
using UnityEngine.UI;

namespace Prototype
{
    /// <summary>
    /// Base for toggle behaviours; subclasses override OnValueChanged.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class ToggleButton : MonoBehaviour
    {
        protected Toggle toggle;

        protected virtual void Awake()
        {
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnValueChanged);
        }

        /// <summary>
        /// A change of state reaches OnValueChanged, as a click does.
        /// </summary>
        protected void SetToggle(bool param)
        {
            toggle.isOn = param;
        }

        protected virtual void OnValueChanged(bool param)
        {

        }
    }
}
