// Stand-in for the native share plug-in: prints the text that a phone's share sheet would get.
using System;
using UnityEngine;

public class ShareBunch : MonoBehaviour {
	private static ShareBunch instance;

	public static ShareBunch GetInstance() {
		if (instance == null) {
			instance = new GameObject("ShareBunch").AddComponent<ShareBunch>();
		}
		return instance;
	}

	public void ShareText(string text) {
		Console.WriteLine("share: " + text);
	}
}
