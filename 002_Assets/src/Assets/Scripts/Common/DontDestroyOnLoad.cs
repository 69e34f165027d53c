/*
 * Marks its GameObject to survive scene loads when Start first runs.
 */
using System;
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	private void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
}
