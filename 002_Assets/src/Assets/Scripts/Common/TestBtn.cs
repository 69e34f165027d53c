/*
 * Each click on btn_Test toggles two buttons between the origin and the upper corners, using
 * 0.5-second iTween moves in local space.
 */
using System.Collections;
using UnityEngine;

public class TestBtn : MonoBehaviour
{
	public GameObject btn_test01;

	public GameObject btn_test02;

	public GameObject btn_Test;

	public GameObject btn2;

	private void Start()
	{
		UIEventListener.Get(this.btn_Test).onClick = delegate(GameObject btn)
		{
			// The y position of btn_test01 picks the direction. Below 30, the buttons move out to
			// (300,300) and (-300,300). Above 270, both return to (0,0). In between, for example
			// mid-tween, a click does nothing.
			if (this.btn_test01.transform.localPosition.y < 30f)
			{
				UnityEngine.Debug.Log("--0--");
				this.Moveto(300f, 300f);
				this.Moveto1(-300f, 300f);
			}
			if (this.btn_test01.transform.localPosition.y > 270f)
			{
				UnityEngine.Debug.Log("--1--");
				this.Moveto(0f, 0f);
				this.Moveto1(0f, 0f);
			}
		};
	}

	private void Update()
	{
	}

	private void Moveto(float x, float y)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("position", new Vector3(x, y, 0f));
		// islocal makes the target relative to the parent, matching the localPosition checks in
		// Start.
		hashtable.Add("islocal", true);
		hashtable.Add("time", 0.5f);
		iTween.MoveTo(this.btn_test01, hashtable);
	}

	private void Moveto1(float x, float y)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("position", new Vector3(x, y, 0f));
		hashtable.Add("islocal", true);
		hashtable.Add("time", 0.5f);
		iTween.MoveTo(this.btn_test02, hashtable);
	}
}
