/*
 * Plays a timed credits sequence. Show activates the view and chains coroutines: the team title,
 * then each team panel for three seconds, then each asset credit's objects for four seconds.
 * Buttons on the title and asset credits open their site. Hide, also run by the close button,
 * deactivates the team and asset panels and the view, ending the sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using ixdetix.UI;

public class CreditsView : MonoBehaviour
{
	[SerializeField]
	TeamCreditsTitle teamCreditsTitle;
	[SerializeField]
	List<RectTransform> teamCredits;
	[SerializeField]
	List<AssetCredit> assetCredits;
	[SerializeField]
	Button closeButton;
	
	void Awake()
	{
		Utilities.AddListener(closeButton, Hide);
	}

	public void Show()
	{
		gameObject.SetActive(true);
		StartCoroutine(ShowCreditsCoroutine());
	}

	public void Hide()
	{
		// The coroutines stop here, so the panels showing now are hidden for the next viewing.
		teamCredits.ForEach(teamCredit => teamCredit.gameObject.SetActive(false));
		// Asset credit objects are flattened into one list so a viewing closed midway leaves none
		// of them active.
		assetCredits.SelectMany(assetCredit => assetCredit.creditObjects).ToList().ForEach(creditObject => creditObject.gameObject.SetActive(false));
		gameObject.SetActive(false);
	}

	IEnumerator ShowCreditsCoroutine()
	{
		ShowTeamCreditsTitle();
		yield return StartCoroutine(ShowTeamCreditsCoroutine());
		HideTeamCreditsTitle();
		yield return StartCoroutine(ShowAssetCreditsCoroutine());
	}

	void ShowTeamCreditsTitle()
	{
		teamCreditsTitle.text.transform.parent.gameObject.SetActive(true);
		teamCreditsTitle.text.Animate();
		// Cleared first, so each viewing opens the site once per click.
		teamCreditsTitle.button.onClick.RemoveAllListeners();
		Utilities.AddListener(teamCreditsTitle.button, () => Application.OpenURL(teamCreditsTitle.site));
	}

	void HideTeamCreditsTitle()
	{
		teamCreditsTitle.text.transform.parent.gameObject.SetActive(false);
	}

	IEnumerator ShowTeamCreditsCoroutine()
	{
		foreach(var teamCredit in teamCredits)
		{
			ShowTeamCredit(teamCredit);
			yield return new WaitForSeconds(3);
			teamCredit.gameObject.SetActive(false);
		}
	}

	void ShowTeamCredit(RectTransform teamCredit)
	{
		// includeInactive is true because the panel is still inactive at this point; its texts
		// animate only after activation.
		var animatedTexts = teamCredit.GetComponentsInChildren<AnimatedText>(true);
		teamCredit.gameObject.SetActive(true);
		foreach(var text in animatedTexts)
			text.Animate();
	}

	IEnumerator ShowAssetCreditsCoroutine()
	{
		// Unity steps through this enumerator as a coroutine. Each MoveNext starts one asset
		// credit's coroutine and yields it, and Unity waits for that coroutine to finish. So three
		// asset credits play one after another, about twelve seconds in all.
		return assetCredits.Select(assetCredit => StartCoroutine(ShowAssetCredit(assetCredit))).GetEnumerator();
	}

	IEnumerator ShowAssetCredit(AssetCredit assetCredit)
	{
		foreach(var creditObject in assetCredit.creditObjects)
		{
			ShowCreditObject(creditObject, assetCredit.site);
		}
		yield return new WaitForSeconds(4);
		foreach(var creditObject in assetCredit.creditObjects)
		{
			creditObject.gameObject.SetActive(false);
		}
	}

	void ShowCreditObject(RectTransform creditObject, string site)
	{
		creditObject.gameObject.SetActive(true);
		var animatedTexts = creditObject.GetComponentsInChildren<AnimatedText>(true);
		var buttons = creditObject.GetComponentsInChildren<Button>(true);
		foreach(var text in animatedTexts)
			text.Animate();
		foreach(var button in buttons)
		{
			// Cleared first so repeated viewings leave one handler per button.
			button.onClick.RemoveAllListeners();
			Utilities.AddListener(button, () => Application.OpenURL(site));
		}
	}
}
