/*
 * Gameplay overlay: shows the level number, shows the back button once play starts, and slides a
 * skip-wall button in and out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIGameplay : MonoBehaviour
{
    public Text levelLabel;
    public GameObject skipWallButton;
    public GameObject backBtn;

    // Start is called before the first frame update
    void Start()
    {
        var lev = Var.getLevel();
        levelLabel.text = "关卡 " + lev;
    }

    public void StartGame()
    {
        backBtn.SetActive(true);
    }
    public void OnBackMenuClick()
    {
        Var.startGameFromCity = false;
        backBtn.SetActive(false);
        // Leaving clears startGameFromCity and reloads GameplayScene.
        Var.ChangeScene("GameplayScene", new Color(0.05f, 0.05f, 0.05f, 1f), 3.25f);
    }

    public void showSkipWallButton()
    {
        RectTransform swbrt = skipWallButton.GetComponent<RectTransform>();
        // Killing running tweens first stops a show and a hide from fighting. The button starts
        // off-screen at x 200 and slides to -80.
        swbrt.DOKill();

        swbrt.anchoredPosition3D = new Vector3(200f, swbrt.anchoredPosition3D.y, swbrt.anchoredPosition3D.z);
        swbrt.DOAnchorPosX(-80f, 0.5f, false).SetEase(Ease.OutElastic, 1f, 0.75f);
        skipWallButton.SetActive(true);
        skipWallButton.GetComponent<Button>().interactable = true;
    }

    public void hideSkipWallButton()
    {
        RectTransform swbrt = skipWallButton.GetComponent<RectTransform>();
        swbrt.DOKill();

        swbrt.DOAnchorPosX(200f, 0.5f, false).SetEase(Ease.InOutSine, 1f, 2.3f);
        // Hiding only slides the button out and disables clicks; its GameObject stays active.
        skipWallButton.GetComponent<Button>().interactable = false;
    }
}
