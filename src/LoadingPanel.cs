/*
 * Toggles its own GameObject and shows a 0 to 1 progress on the slider and as a truncated
 * percentage, so 0.456 reads 45%.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour
{
    public Slider progressBar;
    public Text progressText;

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetProgress(float progress)
    {
        progressBar.value = progress;
        progressText.text = "加载中 " + (int)(progress * 100) + "%";
        Debug.Log(progressText.text);
    }
}
