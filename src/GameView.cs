/*
 * Fills the save slots for starting or loading a game. Show hides the main menu buttons, activates
 * the view, sets the title and gives each slot the DevTestController data at its index. Hide
 * brings the buttons back. GetSavedPlayerData reads each slot's data back in slot order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

public class GameView : MonoBehaviour
{
	public enum GameViewType
	{
		NEW_GAME,
		LOAD_GAME
	}
	
	[SerializeField]
	Text titleText;
	[SerializeField]
	List<SavedGameSlot> slots;
	[SerializeField]
	Button closeButton;
	
	void Awake()
	{
		Utilities.AddListener(closeButton, Hide);
	}
	
	public void Show(GameViewType type)
	{
		Singleton<MainMenu>.Instance.HideButtons();
		gameObject.SetActive(true);
		LoadCorrectGameView(type);
	}
	
	void LoadCorrectGameView(GameViewType type)
	{
		switch(type)
		{
		case GameViewType.NEW_GAME:
			ShowNewGameView();
			break;
		case GameViewType.LOAD_GAME:
			ShowLoadGameView();
			break;
		default:
			throw new System.IndexOutOfRangeException("Unrecognized game view type.");
		}
	}

	void ShowNewGameView()
	{
		titleText.text = "NEW GAME";
		var dataObjects = Singleton<DevTestController>.Instance.GetSavedPlayerData();
		InitializeNewGameSlots(dataObjects);
	}

	void InitializeNewGameSlots(List<PlayerData> dataObjects)
	{
		for(int i = 0; i < slots.Count; i++)
		{
			// Data is read by slot index, so the list needs at least as many entries as there are
			// slots. A null entry marks an empty slot, which still accepts a new game.
			if(dataObjects[i] == null)
			{
				slots[i].InitializeSlotAsEmpty(GameViewType.NEW_GAME);
			}
			else
			{
				slots[i].InitializeSlotAsActive(GameViewType.NEW_GAME, dataObjects[i]);
			}
		}
	}

	void ShowLoadGameView()
	{
		titleText.text = "LOAD GAME";
		var dataObjects = Singleton<DevTestController>.Instance.GetSavedPlayerData();
		InitializeLoadGameSlots(dataObjects);
	}

	void InitializeLoadGameSlots(List<PlayerData> dataObjects)
	{
		for(int i = 0; i < slots.Count; i++)
		{
			if(dataObjects[i] != null)
			{
				slots[i].InitializeSlotAsActive(GameViewType.LOAD_GAME, dataObjects[i]);
			}
			else
			{
				// In load mode an empty slot is made inactive, so it cannot be picked.
				slots[i].InitializeSlotAsInactive(GameViewType.LOAD_GAME);
			}
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
		Singleton<MainMenu>.Instance.ShowButtons();
	}

	public List<PlayerData> GetSavedPlayerData()
	{
		return slots.Select(slot => slot.GetPlayerData()).ToList();
	}
}
