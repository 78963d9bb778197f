/*
 * Options panel. The volume sliders write straight into OptionsData, the dropdowns set the quality
 * level and screen resolution, and two buttons open the control views. Closing applies the music
 * volume to the main menu, shows its buttons again and saves the options.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using ixdetix.UI;

public class OptionsMenu : MonoBehaviour
{
	[SerializeField]
	Slider musicVolumeSlider;
	[SerializeField]
	Slider effectsVolumeSlider;
	[SerializeField]
	Dropdown qualityDropdown;
	[SerializeField]
	Dropdown resolutionDropdown;
	[SerializeField]
	Button showKeyboardControlsButton;
	[SerializeField]
	RectTransform keyboardControlsView;
	[SerializeField]
	Button showControllerControlsButton;
	[SerializeField]
	RectTransform controllerControlsView;
	[SerializeField]
	Button closeButton;
	
	void Awake()
	{
		Utilities.AddListener(closeButton, Hide);
		InitializeSliders();
		InitializeButtons();
		InitializeDropdowns();
	}
	
	/// <summary>
	/// Re-syncs the sliders with the current OptionsData values.
	/// </summary>
	public void Initialize()
	{
		InitializeSliders();
	}

	public void Show()
	{
		Singleton<MainMenu>.Instance.HideButtons();
		gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
		// The playing track takes the new music volume only here, on close, not while the slider
		// moves.
		Singleton<MainMenu>.Instance.UpdateMusicVolume(OptionsData.musicVolume);
		Singleton<MainMenu>.Instance.ShowButtons();
		OptionsData.SaveOptions();
	}

	void InitializeSliders()
	{
		musicVolumeSlider.value = OptionsData.musicVolume;
		// Old listeners are dropped so repeated calls leave one handler per slider.
		musicVolumeSlider.onValueChanged.RemoveAllListeners();
		musicVolumeSlider.onValueChanged.AddListener((a) => OptionsData.musicVolume = musicVolumeSlider.value);
		effectsVolumeSlider.value = OptionsData.effectsVolume;
		effectsVolumeSlider.onValueChanged.RemoveAllListeners();
		effectsVolumeSlider.onValueChanged.AddListener((a) => OptionsData.effectsVolume = effectsVolumeSlider.value);
	}
	
	void InitializeButtons()
	{
		Utilities.AddListener(showControllerControlsButton, () => controllerControlsView.gameObject.SetActive(true));
		Utilities.AddListener(showKeyboardControlsButton, () => keyboardControlsView.gameObject.SetActive(true));
	}

	void InitializeDropdowns()
	{
		InitializeQualityDropdown();
		InitializeResolutionDropdown();
	}

	void InitializeQualityDropdown()
	{
		var names = QualitySettings.names;
		// Each item's lambda keeps its own index i, the position of that name in
		// QualitySettings.names.
		var menuItems = names.Select((qn, i) => new ContextMenuItem{caption = qn, onPressEvent = () => QualitySettings.SetQualityLevel(i)}).ToList();		
		qualityDropdown.Initialize(names[QualitySettings.GetQualityLevel()], menuItems);
	}

	void InitializeResolutionDropdown()
	{
		var resolutions = Screen.resolutions;
		// Captions are width:height, so resolutions differing only in refresh rate share a
		// caption.
		var menuItems = resolutions.Select(r => new ContextMenuItem
		                                   {caption = string.Format("{0}:{1}", r.width, r.height), onPressEvent = () => Utilities.ChangeResolution(r)}).ToList();
		resolutionDropdown.Initialize(
			string.Format("{0}:{1}", Screen.currentResolution.width, Screen.currentResolution.height), menuItems);
	}
}
