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
		base.StartCoroutine(this.setUrl());
	}

	private void Update()
	{
	}

	private IEnumerator setUrl()
	{
		yield return new WaitForSeconds(0.1f);
		string url = "http://downloads.example/357/notice.txt";
		WWW www = new WWW(url);
		yield return www;
		byte[] tex = www.bytes;
		string Content = Utility.GetPlatfromEncodingString(tex);
		Content = Content.Replace("\n", string.Empty);
		this.UI_Message.Clear();
		string[] content = Content.Split(new char[]
		{
			'#'
		});
		int i = 0;
		while (i < content.Length)
		{
			this.UI_Message.Add(content[i]);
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
