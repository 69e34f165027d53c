/*
 * Fills a popup's label with text downloaded once at start; the optional exit button plays the
 * click sound and destroys the whole popup.
 */
using UnityEngine;
using System.Collections;

public class GetMessage : MonoBehaviour {
	
	public GameObject btn_Exit;
	public UILabel lb_Desc;
	
	// Use this for initialization
	void Start () {
	
		if(btn_Exit != null){
			UIEventListener.Get(btn_Exit).onClick = delegate(GameObject btn){
				SoundManager.Instance.PlayButtonSound();
				NGUITools.Destroy(gameObject);
			};	
		}
		
		StartCoroutine(LoadText());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator LoadText(){
		WWW www = new WWW("http://down.gamefiles.example/357/DiamondTip.txt");
		yield return www;
		// If the download fails, the label keeps whatever text it already had.
		if(www.error == null){
			lb_Desc.text = Utility.GetPlatfromEncodingString(www.bytes);
		}
	}
}
