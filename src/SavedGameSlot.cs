/*
 * One save slot in the game view. GameView sets it up as active with data, as empty, or as
 * inactive, which decides the texts shown and whether its button works. In new-game mode a press
 * creates fresh data, asking first when the slot holds data. After creating, and in load mode, the
 * slot's data becomes the controller's active game, the lobby opens and all slots are saved.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SavedGameSlot : MonoBehaviour
{
	[SerializeField]
	Button slotButton;
	[SerializeField]
	Text lastGameDateText;
	[SerializeField]
	Text currentLevelText;
	[SerializeField]
	Text stagesCompletedText;
	[SerializeField]
	Text titleAsEmptyText;
	/// <summary>
	/// Recorded as DevTestController.activeSaveSlot when this slot is chosen.
	/// </summary>
	[SerializeField]
	int slotOrderNo;

	PlayerData playerData;

	public void InitializeSlotAsActive(GameView.GameViewType type, PlayerData data)
	{
		playerData = data;
		titleAsEmptyText.gameObject.SetActive(false);
		InitializeSlotButton(type, true);
		LoadLastGameDate(data.GetLastGameDate());
		LoadCurrentLevel(data.currentLevel);
		LoadStagesCompleted(data.stagesCompleted, data.stages.Count);
	}

	public void InitializeSlotAsEmpty(GameView.GameViewType type)
	{
		titleAsEmptyText.gameObject.SetActive(true);
		InitializeSlotButton(type, true);
	}

	public void InitializeSlotAsInactive(GameView.GameViewType type)
	{
		titleAsEmptyText.gameObject.SetActive(false);
		lastGameDateText.gameObject.SetActive(false);
		currentLevelText.gameObject.SetActive(false);
		stagesCompletedText.gameObject.SetActive(false);
		InitializeSlotButton(type, false);
	}

	void InitializeSlotButton(GameView.GameViewType type, bool interactable)
	{
		// Cleared first so reinitializing never stacks actions. An inactive slot gets no action
		// and is not interactable.
		slotButton.onClick.RemoveAllListeners();
		if(interactable)
		{
			Utilities.AddListener(slotButton, GetCorrectAction(type));
		}
		slotButton.interactable = interactable;
	}

	Action GetCorrectAction(GameView.GameViewType type)
	{
		switch(type)
		{
		case GameView.GameViewType.NEW_GAME:
			return NewGameSlotAction;
		case GameView.GameViewType.LOAD_GAME:
			return LoadGameSlotAction;
		default:
			throw new IndexOutOfRangeException("Unrecognized game view type.");
		}
	}

	public void NewGameSlotAction()
	{
		if(playerData == null)
		{
			CreateNewGame();
		}
		else
		{
			// CreateNewGame runs only on YES; the No choice passes a null action.
			Singleton<ChoicePopup>.Instance.Show(
				"FULL SLOT WARNING", "Are you sure you want to replace previous saved data with the new one?", CreateNewGame, "YES", null, "No");
		}
	}

	void CreateNewGame()
	{
		playerData = PlayerData.CreateNew();
		Singleton<DevTestController>.Instance.activeSaveSlot = slotOrderNo;
		LoadGameSlotAction();
	}

	public void LoadGameSlotAction()
	{
		Singleton<DevTestController>.Instance.playerData = playerData;
		Singleton<DevTestController>.Instance.activeSaveSlot = slotOrderNo;
		// The required fields are set up and the ship loaded before ShowLobby reads the next stage
		// and the ship.
		Singleton<DevTestController>.Instance.playerData.InitializeRequiredFields();
		Singleton<DevTestController>.Instance.LoadActiveShip();
		Singleton<DevTestController>.Instance.ActivateAchievementChecking();
		ShowLobby();
		// The date is set after the lobby opens but before Save. Save receives every slot's data
		// in slot order from the main menu.
		Singleton<DevTestController>.Instance.playerData.lastGameDate = DateTime.Now;
		Singleton<DevTestController>.Instance.Save(Singleton<MainMenu>.Instance.GetSavedPlayerDataObjects());
	}

	void ShowLobby()
	{
		Singleton<LobbyController>.Instance.Show(Singleton<DevTestController>.Instance.GetNextStage(), Singleton<DevTestController>.Instance.ship);
		Singleton<MainMenu>.Instance.Hide();
	}

	void LoadLastGameDate(string lastGameDate)
	{
		lastGameDateText.text = string.Format("LAST GAME DATE:\n{0}", lastGameDate);
		lastGameDateText.gameObject.SetActive(true);
	}

	void LoadCurrentLevel(int currentLevel)
	{
		currentLevelText.text = string.Format("CURRENT LEVEL:\n{0}", currentLevel);
		currentLevelText.gameObject.SetActive(true);
	}

	void LoadStagesCompleted(int stagesCompleted, int stagesCount)
	{
		stagesCompletedText.text = string.Format("STAGES COMPLETED:\n{0}/{1}", stagesCompleted, stagesCount);
		stagesCompletedText.gameObject.SetActive(true);
	}

	public PlayerData GetPlayerData()
	{
		return playerData;
	}
}
