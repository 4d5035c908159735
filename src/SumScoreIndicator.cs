/*
 * Shows the saved AllPoints total from PlayerPrefs on this object's Text when UpdateScore is
 * called; a missing key shows 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SumScoreIndicator : MonoBehaviour
{
    private Text _text;


    private void Awake()
    {
        _text = GetComponent<Text>();
    }


    public void UpdateScore()
    {
        _text.text = PlayerPrefs.GetInt("AllPoints").ToString();
    }
}
