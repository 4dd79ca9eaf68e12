/*
 * Settings popup that keeps the pause popup's toggles and adds buttons that open the license and
 * credits pages in the system browser.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : PausePopup {
	const string kEULA_SC_URL = "http://www.publisher.example/storycentral/license-agreement";
	const string kCredit_SC_URL = "http://www.publisher.example/storycentral/credits";
	const string kEULA_HC_URL = "http://www.publisher.example/happycampers/license-agreement";
	const string kCredit_HC_URL = "http://www.publisher.example/happycampers/credits";

	public void ReadEula() {
		if (!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;
		// The page set depends on whether the current user's book id contains "hc", ignoring case;
		// any other id gets the other set.
		if (Singleton<UserDataManager>.Instance.currentUser.bookId.ToLower().IndexOf("hc") > -1) {
			Application.OpenURL(kEULA_HC_URL);
		} else {
			Application.OpenURL(kEULA_SC_URL);
		}
	}
	
	public void ReadCredits() {
		if (!Singleton<WindowManager>.Instance.gamePopupInteractionEnabled) return;
		if (Singleton<UserDataManager>.Instance.currentUser.bookId.ToLower().IndexOf("hc") > -1) {
			Application.OpenURL(kCredit_HC_URL);
		} else {
			Application.OpenURL(kCredit_SC_URL);
		}
	}
}
