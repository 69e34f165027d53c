/*
 * Waits briefly, downloads a notice text file, and fills a UITextList with one entry per
 * '#'-separated segment. The optional exit button plays the button sound and destroys the panel.
 */
using System;
using System.Collections;
using UnityEngine;

public class SystenMessage : MonoBehaviour
{
	public UITextList UI_Message;

	public GameObject btn_Exit;

	private void Start()
	{
		if (this.btn_Exit != null)
		{
			UIEventListener.Get(this.btn_Exit).onClick = new UIEventListener.VoidDelegate(this.ExitEvent);
		}
		base.StartCoroutine(this.LoadNotice());
	}

	private void Update()
	{
	}

	private IEnumerator LoadNotice()
	{
		yield return new WaitForSeconds(0.1f);
		string url = "http://downloads.example/357/notice.txt";
		WWW www = new WWW(url);
		yield return www;
		string notice = Utility.GetPlatfromEncodingString(www.bytes);
		// Newlines are removed before splitting, so only '#' starts a new entry; "A\nB#C" becomes
		// "AB" and "C".
		notice = notice.Replace("\n", string.Empty);
		this.UI_Message.Clear();
		string[] lines = notice.Split(new char[]
		{
			'#'
		});
		int i = 0;
		while (i < lines.Length)
		{
			this.UI_Message.Add(lines[i]);
			i++;
		}
		yield break;
	}

	private void ExitEvent(GameObject btn)
	{
		SoundManager.Instance.PlayButtonSound();
		NGUITools.Destroy(base.gameObject);
	}
}
