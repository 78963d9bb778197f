/*
 * A singleton popup that, on Awake, wires three buttons to open their configured URLs and a fourth
 * to hide it. Show and Hide only toggle the object's active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class PromoPopup : Singleton<PromoPopup> {
    [SerializeField] private Button itchioButton;
    [SerializeField] private Button facebookButton;
    [SerializeField] private Button youtubeButton;
    [SerializeField] private Button okButton;

    [SerializeField] private string itchioLink;
    [SerializeField] private string facebookLink;
    [SerializeField] private string youtubeLink;

    private void Awake() {
        InitializeButtons();
    }

    private void InitializeButtons() {
        // Each lambda reads its link field at click time, so a link changed after Awake still
        // takes effect.
        Utilities.AddListener(itchioButton, () => Application.OpenURL(itchioLink));
        Utilities.AddListener(facebookButton, () => Application.OpenURL(facebookLink));
        Utilities.AddListener(youtubeButton, () => Application.OpenURL(youtubeLink));
        Utilities.AddListener(okButton, Hide);
    }

    public void Show() {
        gameObject.SetActive(true);
    }

    public void Hide() {
        gameObject.SetActive(false);
    }
}
