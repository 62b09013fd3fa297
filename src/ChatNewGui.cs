using UnityEngine;

/// <summary>
/// The in-game chat.
/// </summary>
public class ChatNewGui : MonoBehaviour {
	public GameObject chat_panel;

	public void openChat() {
		chat_panel.SetActive(true);
	}
}
