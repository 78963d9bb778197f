/*
 * Singleton main menu. It wires five buttons to the game view, options, credits and quitting,
 * plays the menu track at the stored music volume and shows the version text. Sub-views hide and
 * restore its button container while they are open, and Hide closes all of them before
 * deactivating the menu.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainMenu : Singleton<MainMenu>
{
	[SerializeField]
	Button newGameButton;
	[SerializeField]
	Button loadGameButton;
	[SerializeField]
	Button optionsButton;
	[SerializeField]
	Button creditsButton;
	[SerializeField]
	Button exitButton;
	[SerializeField]
	RectTransform buttonsContainer;
	[SerializeField]
	OptionsMenu options;
	[SerializeField]
	GameView gameView;
	[SerializeField]
	CreditsView creditsView;
	[SerializeField]
	AudioSource audioSource;
	[SerializeField]
	Text versionInfoText;

	void Awake()
	{
		InitializeButtons();
		StartPlayingTrack();
		SetVersionInfo();
	}

	void InitializeButtons()
	{
		Utilities.AddListener(newGameButton, () => gameView.Show(GameView.GameViewType.NEW_GAME));
		Utilities.AddListener(loadGameButton, () => gameView.Show(GameView.GameViewType.LOAD_GAME));
		Utilities.AddListener(optionsButton, options.Show);
		Utilities.AddListener(creditsButton, creditsView.Show);
		Utilities.AddListener(exitButton, Application.Quit);
	}

	void StartPlayingTrack()
	{
		audioSource.volume = OptionsData.musicVolume;
		audioSource.Play();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		// The track restarts each time the menu returns, at the current OptionsData music volume.
		StartPlayingTrack();
	}

	public void Hide()
	{
		HideAllViews();
		gameObject.SetActive(false);
	}

	public void ShowButtons()
	{
		buttonsContainer.gameObject.SetActive(true);
	}

	public void HideButtons()
	{
		buttonsContainer.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns the data of each save slot in slot order; this is the list that slots pass to Save.
	/// </summary>
	public List<PlayerData> GetSavedPlayerDataObjects()
	{
		return gameView.GetSavedPlayerData();
	}

	void HideAllViews()
	{
		gameView.Hide();
		options.Hide();
		creditsView.Hide();
	}

	public void UpdateMusicVolume(float musicVolume)
	{
		audioSource.volume = musicVolume;
	}

	void SetVersionInfo()
	{
		versionInfoText.text = "V. " + Singleton<DevTestController>.Instance.versionInfo;
	}
}
