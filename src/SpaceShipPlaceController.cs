/*
 * Displays the chosen ship's name and photo in the lobby, and its button opens the ship selection
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpaceShipPlaceController : MonoBehaviour
{
    [SerializeField] private Text shipNameText;
    [SerializeField] private Image shipPlace;
    [SerializeField] private Button selectShipButton;

    private void Awake()
    {
        Utilities.AddListener(selectShipButton, Singleton<SelectSpaceShipPanel>.Instance.Show);
    }
    
    public void Initialize(SpaceShipController shipController)
    {
        // A null ship leaves the previous name and picture in place.
        if (shipController == null)
        {
            return;
        }

        shipNameText.text = shipController.GetSpaceShipData().name;
        shipPlace.sprite = Sprite.Create(shipController.photo, new Rect(0, 0, shipController.photo.width, shipController.photo.height), new Vector2(0.5f, 0.5f));
        shipPlace.rectTransform.eulerAngles = new Vector3(0, 0, shipController.transform.eulerAngles.z);
    }
}
