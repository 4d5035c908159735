// Stand-in for the device and its screen: runs the player loop on commands read line by line.
//   tap            a touch on the field, not on the UI: clears the UI selection, mouse button 0 down for one frame
//   click NAME     clicks the visible object NAME under an enabled canvas: its click handlers run, it becomes selected
//   key NAME       the key (a KeyCode name) goes down for one frame
//   wait SECONDS   runs the frames of that time
//   show           prints each enabled canvas with its visible texts and buttons, and the bodies on the field
//   quit           ends the run, as the end of the input does
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsolePlayer
    {
        public static void Run(TextReader input)
        {
            string line;
            while (!Application.quitRequested && (line = input.ReadLine()) != null)
            {
                Execute(line);
            }
        }

        public static void Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (words.Length == 0 ? "" : words[0])
            {
                case "":
                    break;
                case "tap":
                    EventSystem.current?.SetSelectedGameObject(null);
                    Input.mouseDown = true;
                    Engine.RunFrame();
                    break;
                case "click":
                    Click(argument);
                    break;
                case "key":
                    if (Enum.TryParse(argument, true, out KeyCode key))
                    {
                        Input.keysDown.Add(key);
                        Engine.RunFrame();
                    }
                    else Console.WriteLine("No key named '" + argument + "'");
                    break;
                case "wait":
                    if (float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        for (int i = Mathf.RoundToInt(seconds * 60f); i > 0 && !Application.quitRequested; i--) Engine.RunFrame();
                    }
                    else Console.WriteLine("wait takes seconds, as in: wait 1.5");
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("Commands: tap, click NAME, key NAME, wait SECONDS, show, quit");
                    break;
            }
        }

        static bool Visible(GameObject go)
        {
            Canvas canvas = go.GetComponentInParent<Canvas>();
            return go.activeInHierarchy && canvas != null && canvas.enabled;
        }

        static void Click(string name)
        {
            GameObject target = Engine.objects.FirstOrDefault(go => go.name == name && Visible(go) && go.GetComponent<IPointerClickHandler>() != null);
            if (target == null)
            {
                Console.WriteLine("Nothing named '" + name + "' can be clicked now");
                return;
            }
            Engine.RunFrame(() =>
            {
                EventSystem.current?.SetSelectedGameObject(target);
                foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
                {
                    try
                    {
                        handler.OnPointerClick(new PointerEventData(EventSystem.current));
                    }
                    catch (Exception e)
                    {
                        Engine.LogException(e);
                    }
                }
            });
        }

        static void Show()
        {
            foreach (Canvas canvas in Engine.All<Canvas>().Where(c => c.enabled).OrderBy(c => c.sortingOrder))
            {
                Console.WriteLine("[" + canvas.name + "]");
                foreach (Text text in canvas.GetComponentsInChildren<Text>().Where(t => t.enabled))
                {
                    Console.WriteLine("  " + text.name + ": " + text.text);
                }
                foreach (Selectable selectable in canvas.GetComponentsInChildren<Selectable>().Where(s => s.enabled))
                {
                    string state = selectable is Slider slider ? " " + slider.value.ToString("F2", CultureInfo.InvariantCulture)
                        : selectable is Toggle toggle ? (toggle.isOn ? " on" : " off") : "";
                    Console.WriteLine("  (" + selectable.GetType().Name.ToLowerInvariant() + ") " + selectable.name + state
                        + (selectable.interactable ? "" : " [locked]"));
                }
            }
            // Bodies that lie together, as pooled ones do, make one line.
            foreach (IGrouping<string, Rigidbody> bodies in Engine.All<Rigidbody>().GroupBy(b => b.name + " at " + b.transform.position + " turned " + b.transform.eulerAngles))
            {
                Console.WriteLine(bodies.Key + (bodies.Count() > 1 ? " (" + bodies.Count() + ")" : ""));
            }
        }
    }
}
