/*
 * Button that opens the URL in the URL field through Application.OpenURL when clicked.
 */
using UnityEngine;

namespace Prototype
{
    public class OpenURL: ButtonClickHandler
    {
        public string URL = "http://www.Company.com/";

        private void Action()
        {
            Application.OpenURL(URL);
        }

        protected override void OnButtonClick()
        {
            Action();
        }
    }
}
