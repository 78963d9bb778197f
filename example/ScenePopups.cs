using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The stage view with its HUD, the loading screen and the popups.
/// </summary>
public static partial class Scene
{
    static void BuildStageView(RectTransform root)
    {
        var view = Off(Child(root, "Stage View"));
        var background = AddImage(view, "Background", 0, 0, 1920, 1080);
        // Scene.stage holds this same container, so it is set only once Build has run.
        stage = Child(view, "Stage Container");

        var overheat = Child(view, "Overheat Bar", -700, -500, 300, 30);
        overheat.gameObject.AddComponent<OverheatBar>()
            .Set("overheatInfoTimeout", 2)
            .Set("overheatBar", AddImage(overheat, "Overheat", 0, 0, 300, 30))
            .Set("overheatText", Off(AddText(overheat, "Overheat Info", "OVERHEATED!", 0, 40)))
            .Set("overheatLevelColors", new List<Color> { new Color(0, 1, 0, 1), new Color(1, 1, 0, 1), new Color(1, 0.5f, 0, 1), new Color(1, 0, 0, 1) });
        var secondary = Child(view, "Secondary Weapon", 700, -500, 100, 100);
        secondary.gameObject.AddComponent<SecondaryWeaponAmountIndicator>()
            .Set("amountText", AddText(secondary, "Secondary Amount", "", 0, -60, 100))
            .Set("weaponImage", AddImage(secondary, "Secondary Weapon Image"));
        var shield = Child(view, "Shield Indicator", 850, -500, 100, 100);
        shield.gameObject.AddComponent<ShieldIndicator>()
            .Set("shieldImage", AddImage(shield, "Shield Image"));

        view.gameObject.AddComponent<StageView>()
            .Set("trans", view)
            .Set("marginH", 100f)
            .Set("marginV", 100f)
            .Set("spawnPoint", new Vector2(0, -400))
            .Set("trackSource", Track(view, "Stage Track"))
            .Set("stageContainer", stage)
            .Set("backgroundImage", background);

        // The loading screen gets three texts to show in infoLabelText.
        var loading = Off(Child(root, "Loading Screen"));
        loading.gameObject.AddComponent<LoadingScreen>()
            .Set("infoLabelText", AddText(loading, "Loading Info", "", 0, 0, 600))
            .Set("loadingTexts", new List<string> { "Charging the lasers", "Counting the stars", "Polishing the hull" });
    }

    static void BuildPopups(RectTransform root)
    {
        // Unlike the other popups, the hover panel is not hidden here.
        var hover = Child(root, "Item Hover", 0, 0, 400, 300);
        var nameText = Moving(AddText(hover, "Item Name", "", 0, 110, 380));
        // Three description lines, 50 apart, sit under the name at y 110.
        var descriptionLines = new List<Text>
        {
            Moving(AddText(hover, "Description", "", 0, 50, 380)),
            Moving(AddText(hover, "Description", "", 0, 0, 380)),
            Moving(AddText(hover, "Description", "", 0, -50, 380))
        };
        var actions = new List<Button>();
        for (int i = 0; i < 3; i++)
        {
            // Three 120 wide actions, 130 apart, sit at x -130, 0 and 130 with gaps of 10. Each
            // carries a Text and no Image.
            var action = Child(hover, "ACTION", -130 + 130 * i, -110, 120, 50).gameObject;
            action.AddComponent<Text>();
            actions.Add(action.AddComponent<Button>());
        }
        hover.gameObject.AddComponent<ItemHoverController>()
            .Set("timeout", 0.25f)
            .Set("nameText", nameText)
            .Set("descriptionLineTexts", descriptionLines)
            .Set("actionButtons", actions);

        var amount = Off(Child(root, "Amount Selection", 0, 0, 600, 400));
        amount.gameObject.AddComponent<AmountSelectionPopup>()
            .Set("titleText", AddText(amount, "Amount Title", "", 0, 150, 500))
            .Set("messageText", AddText(amount, "Amount Message", "", 0, 80, 500))
            .Set("lowerButton", Holdable(amount, "LESS", -150))
            .Set("higherButton", Holdable(amount, "MORE", 150))
            .Set("amountText", AddText(amount, "Amount", "0", 0, 0, 100))
            .Set("confirmButton", AddButton(amount, "OK", -120, -150))
            .Set("cancelButton", AddButton(amount, "CANCEL", 120, -150));

        var slider = Off(Child(root, "Slider Popup", 0, 0, 600, 400));
        slider.gameObject.AddComponent<SliderPopup>()
            .Set("titleText", AddText(slider, "Slider Title", "", 0, 150, 500))
            .Set("messageText", AddText(slider, "Slider Message", "", 0, 80, 500))
            .Set("slider", AddSlider(slider, "AMOUNT", 0, 1))
            .Set("amountText", AddText(slider, "Slider Amount", "0", 0, -60, 100))
            .Set("confirmButton", AddButton(slider, "OK", -120, -150))
            .Set("cancelButton", AddButton(slider, "CANCEL", 120, -150));

        var choice = Off(Child(root, "Choice Popup", 0, 0, 600, 400));
        var choiceTitle = AddText(choice, "Choice Title", "", 0, 150, 500);
        var choiceMessage = AddText(choice, "Choice Message", "", 0, 50, 500);
        // The buttons are made first so that their labels can be parented to them in the chain
        // below.
        var yes = AddButton(choice, "YES", -120, -150);
        var no = AddButton(choice, "NO", 120, -150);
        choice.gameObject.AddComponent<ChoicePopup>()
            .Set("titleText", choiceTitle)
            .Set("messageText", choiceMessage)
            .Set("positiveButton", yes)
            .Set("positiveButtonText", AddText(yes.transform, "Yes Label", "", 0, 0, 200))
            .Set("negativeButton", no)
            .Set("negativeButtonText", AddText(no.transform, "No Label", "", 0, 0, 200));

        var info = Off(Child(root, "Info Popup", 0, 0, 600, 400));
        info.gameObject.AddComponent<InfoPopup>()
            .Set("titleText", AddText(info, "Info Title", "", 0, 150, 500))
            .Set("messageText", AddText(info, "Info Message", "", 0, 50, 500))
            .Set("iconField", AddImage(info, "Info Icon", -250, 150, 50, 50))
            .Set("okButton", AddButton(info, "OK", 0, -150))
            .Set("errorIcon", Blank("Error Icon"))
            .Set("warningIcon", Blank("Warning Icon"))
            .Set("infoIcon", Blank("Info Icon"));

        var promo = Off(Child(root, "Promo Popup", 0, 0, 600, 400));
        // The promo message is no field of PromoPopup. Its text is fixed here.
        AddText(promo, "Promo Message", "THANK YOU FOR PLAYING THE DEMO!", 0, 100, 500);
        promo.gameObject.AddComponent<PromoPopup>()
            .Set("itchioButton", AddButton(promo, "ITCH.IO", -200, 0))
            .Set("facebookButton", AddButton(promo, "FACEBOOK", 0, 0))
            .Set("youtubeButton", AddButton(promo, "YOUTUBE", 200, 0))
            .Set("okButton", AddButton(promo, "OK", 0, -150))
            .Set("itchioLink", "https://itch.io/")
            .Set("facebookLink", "https://www.facebook.com/")
            .Set("youtubeLink", "https://www.youtube.com/");

        var achievement = Off(Child(root, "Achievement Info", 0, 0, 600, 400));
        var bar = Child(achievement, "Completion Bar", 0, -60, 400, 30);
        achievement.gameObject.AddComponent<AchievementInfoPopup>()
            .Set("trophyIcon", AddImage(achievement, "Trophy", -250, 150, 50, 50))
            .Set("titleText", AddText(achievement, "Achievement Title", "", 0, 150, 500))
            .Set("messageText", AddText(achievement, "Achievement Message", "", 0, 80, 500))
            .Set("currentConditionValueText", AddText(achievement, "Achievement Value", "", 0, 20, 500))
            .Set("progressBar", bar.gameObject.AddComponent<ProgressBar>()
                .Set("bar", AddImage(bar, "Completion", 0, 0, 400, 30))
                .Set("percentLabel", AddText(bar, "Completion Percent", "", 0, 0, 100))
                .Set("color", new Color(0, 1, 0, 1)))
            .Set("closeButton", AddButton(achievement, "CLOSE", 0, -150));

        // The window sits at y 400, in the canvas's upper part.
        var obtained = Off(Child(root, "Obtained Achievement", 0, 400, 600, 200));
        obtained.gameObject.AddComponent<ObtainedAchievementWindow>()
            .Set("trophyIcon", AddImage(obtained, "Obtained Trophy", -250, 0, 50, 50))
            .Set("titleText", AddText(obtained, "Obtained Title", "", 0, 50, 500))
            .Set("messageText", AddText(obtained, "Obtained Message", "", 0, 0, 500))
            .Set("closeButton", AddButton(obtained, "CLOSE", 0, -60))
            .Set("timeout", 5f);
    }

    static HoldableButton Holdable(RectTransform parent, string label, float x)
    {
        var button = Child(parent, label, x, 0, 100, 50).gameObject;
        button.AddComponent<Image>();
        // HoldableButton is used where AddButton would add a Button, on a 100 by 50 object.
        return button.AddComponent<HoldableButton>();
    }
}
