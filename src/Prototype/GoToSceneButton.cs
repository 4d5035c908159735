/*
 * Button that switches to the scene chosen in target through SceneLoader when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Prototype {

	[RequireComponent(typeof(Button))]
	public class GoToSceneButton : ButtonClickHandler
	{
		public Scenes target = Scenes.Loader;
		
		protected override void OnButtonClick()
		{
			SceneLoader.SwitchToScene(target);
		}
	}
}
