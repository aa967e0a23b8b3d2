/*
 * Serializable social user entry with id, nickname and picture url. The constructor leaves texture
 * unset, to be filled once the image is loaded.
 */
using UnityEngine;

[System.Serializable]
public class FBUser {
	public string id;
	public string nick;
	public string url;
	public Texture2D texture;
	public FBUser(string id, string nick, string url) {
		this.id = id;
		this.nick = nick;
		this.url = url;
	}
}
