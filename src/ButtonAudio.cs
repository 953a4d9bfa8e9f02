/*
 * Plays the sound named by audioName at volume volum through SoundSingleton each time the Button
 * on the same GameObject is clicked. The listener is attached once in Awake; with no Button
 * present, nothing is wired. The click is silently ignored when no SoundSingleton exists.
 */
using UnityEngine;
using UnityEngine.UI;


public class ButtonAudio : MonoBehaviour
{
    public string audioName = "New_TouchButton";
    public float volum = 2f;
    Button target;


    private void Awake()
    {
        target = gameObject.GetComponent<Button>();
        if (target != null)
            target.onClick.AddListener(OnButtonClick);
    }

    private void OnButtonClick()
    {
        if (SoundSingleton.Instance != null)
            SoundSingleton.Instance.playSound(audioName, false, volum);
    }
}
