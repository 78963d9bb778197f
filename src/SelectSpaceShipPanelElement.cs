/*
 * One card in the ship selection row: it shows a ship's name, photo and lock state, and its two
 * buttons either equip the ship or start the purchase flow. Buying goes through a confirmation
 * popup, a credit check, deduction and save, then rebuilds the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectSpaceShipPanelElement : MonoBehaviour
{
    [SerializeField] private Text shipNameText;
    [SerializeField] private Image shipPhoto;
    [SerializeField] private Image lockIcon;
    [SerializeField] private Button selectSpaceShipButton;
    [SerializeField] private Button buyShipButton;

    public void Initialize(SpaceShipController ship)
    {
        shipNameText.text = ship.GetSpaceShipData().name;
        // The sprite spans the whole photo texture with a centred pivot, and the image takes the
        // ship's z rotation so it is turned the same way as the ship.
        shipPhoto.sprite = Sprite.Create(ship.photo, new Rect(0, 0, ship.photo.width, ship.photo.height), new Vector2(0.5f, 0.5f));
        shipPhoto.rectTransform.eulerAngles = new Vector3(0, 0, ship.transform.eulerAngles.z);
        // The lock icon shows for every ship whose HasOwner is false.
        lockIcon.gameObject.SetActive(!ship.HasOwner());
        Utilities.AddListener(selectSpaceShipButton, () => SelectShip(ship));
        Utilities.AddListener(buyShipButton, () => ShowBuyInfo(ship));
    }

    private void SelectShip(SpaceShipController ship)
    {
        Singleton<LobbyController>.Instance.ReloadSpaceShipPlace(ship);
        Singleton<DevTestController>.Instance.SetNewShip(ship);
        Singleton<SelectSpaceShipPanel>.Instance.Hide();
        // The lobby display and the chosen ship are updated before saving, so the save holds the
        // new choice.
        Singleton<DevTestController>.Instance.SaveActive();
    }

    private void ShowBuyInfo(SpaceShipController ship)
    {
        if (Singleton<DevTestController>.Instance.isDemoVersion)
        {
            Singleton<InfoPopup>.Instance.Show("Locked Ship", "This ship cannot be bought in demo version.", InfoPopup.InfoType.ERROR);
            return;
        }
        SpaceShip shipData = ship.GetSpaceShipData();
        // The Yes callback captures shipData and the ship's type now; No only hides the popup.
        Singleton<ChoicePopup>.Instance.Show("Buy Ship", string.Format("This ship costs {0}. Are you sure you want to buy it?", shipData.GetPrice()), () => BuyShip(shipData, ship.type), "Yes", Singleton<ChoicePopup>.Instance.Hide, "No");
    }

    private void BuyShip(SpaceShip shipData, SpaceShipType shipType)
    {
        Singleton<ChoicePopup>.Instance.Hide();
        // Credits equal to the price are enough: 500 credits buy a ship priced 500 and leave 0.
        if (Singleton<DevTestController>.Instance.playerData.currentCredits >= shipData.price)
        {
            FinalizeTransaction(shipData, shipType);
        }
        else
        {
            Singleton<InfoPopup>.Instance.Show("Buy Ship Error", "You have insufficient funds to buy this ship.", InfoPopup.InfoType.ERROR);
        }
    }

    private void FinalizeTransaction(SpaceShip shipData, SpaceShipType shipType)
    {
        Singleton<DevTestController>.Instance.playerData.currentCredits -= shipData.price;
        Singleton<DevTestController>.Instance.playerData.AddNewShip(shipType);
        Singleton<DevTestController>.Instance.SaveActive();
        // Showing the panel again rebuilds every card, so the lock icons are read afresh after the
        // purchase.
        Singleton<SelectSpaceShipPanel>.Instance.Show();
    }
}
