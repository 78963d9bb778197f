/*
 * Shows a loading screen with a randomly chosen tip, then switches to a blinking start prompt.
 * ShowReadyToStartInfo starts two coroutines on this object: one toggles the label every 0.5 s,
 * and the other polls for space and then hides the screen and runs the callback. Hiding
 * deactivates the object, which also stops both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using ixdetix.RandomGenerator;
using UnityEngine;
using UnityEngine.UI;

public class LoadingScreen : Singleton<LoadingScreen> {
    private const string START_GAME = "PRESS SPACE TO START";

    [SerializeField]
    private Text infoLabelText;

    [SerializeField]
    private List<string> loadingTexts;

    public void Show() {
        InitLoadingText();

        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }

    private void InitLoadingText() {
        infoLabelText.text = loadingTexts[RandomGenerator.GenerateInt(loadingTexts.Count - 1)] + "...";
        infoLabelText.gameObject.SetActive(true);
    }

    public void ShowReadyToStartInfo(System.Action startGameAction) {
        StartCoroutine(BlinkInfoLabelCoroutine());
        StartCoroutine(StartIfSpaceIsPressedCoroutine(startGameAction));
    }

    private IEnumerator BlinkInfoLabelCoroutine() {
        InitStartText();

        while (true) {
            yield return new WaitForSeconds(0.5f);
            infoLabelText.gameObject.SetActive(!infoLabelText.gameObject.activeSelf);
        }
    }

    private void InitStartText() {
        infoLabelText.text = START_GAME;
    }

    private IEnumerator StartIfSpaceIsPressedCoroutine(System.Action startGameAction) {
        // Space presses during the first half second are not acted on.
        yield return new WaitForSeconds(0.5f);

        while (true) {
            yield return new WaitForSeconds(0.001f);
            if (PressedKeysGetter.IsSpacePressed(false)) {
                StartGame(startGameAction);
            }
        }
    }

    private void StartGame(System.Action startGameAction) {
        // Hiding first deactivates the object and ends the polling loop, so the start action runs
        // only once.
        Hide();
        startGameAction();
    }
}
