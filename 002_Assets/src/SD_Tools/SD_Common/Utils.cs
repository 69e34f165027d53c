/*
 * Stateless helpers for NGUI screen sizing and small array tasks; ScreenSize only carries the
 * result of NGUIScreenSize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ScreenSize
{
	public int height;

	public int width;
}

internal class Utils
{
	/// <summary>
	/// Scales the real screen by UIRoot.activeHeight / Screen.height, so height becomes
	/// activeHeight, give or take float rounding, and width keeps the aspect ratio. For example,
	/// 1920×1080 with activeHeight 720 gives about 1280×720. Returns null when no UIRoot is in the
	/// scene.
	/// </summary>
	public static ScreenSize NGUIScreenSize()
	{
		UIRoot root = UnityEngine.Object.FindObjectOfType<UIRoot>();
		if (root != null)
		{
			ScreenSize screenSize = new ScreenSize();
			float scale = (float)root.activeHeight / (float)Screen.height;
			screenSize.height = Mathf.CeilToInt((float)Screen.height * scale);
			screenSize.width = Mathf.CeilToInt((float)Screen.width * scale);
			return screenSize;
		}
		return null;
	}

	/// <summary>
	/// Sorts the range left..right inclusive in place. It partitions around the middle element in
	/// Hoare style, swapping pairs until the scans from both ends cross, then recurses on each side
	/// and returns the same array.
	/// </summary>
	public static int[] UnitsDigitQuickSort(int[] numbers, int left, int right)
	{
		if (left < right)
		{
			int pivot = numbers[(left + right) / 2];
			int i = left - 1;
			int j = right + 1;
			while (true)
			{
				do
				{
					i++;
				}
				while (numbers[i] < pivot && i < right);
				do
				{
					j--;
				}
				while (numbers[j] > pivot && j > 0);
				if (i >= j)
				{
					break;
				}
				Utils.Swap(numbers, i, j);
			}
			Utils.UnitsDigitQuickSort(numbers, left, i - 1);
			Utils.UnitsDigitQuickSort(numbers, j + 1, right);
		}
		return numbers;
	}

	private static void Swap(int[] numbers, int i, int j)
	{
		int temp = numbers[i];
		numbers[i] = numbers[j];
		numbers[j] = temp;
	}

	public static GameObject[] GetChildsGameObject(Transform trans)
	{
		GameObject[] children = new GameObject[trans.childCount];
		for (int i = 0; i < trans.childCount; i++)
		{
			children[i] = trans.GetChild(i).gameObject;
		}
		return children;
	}

	/// <summary>
	/// Every element is followed by a comma, including the last: {1,2} gives "1,2,". A null or
	/// empty array gives an empty string.
	/// </summary>
	public static string Array2String<T>(T[] value)
	{
		string result = string.Empty;
		if (value != null)
		{
			for (int i = 0; i < value.Length; i++)
			{
				T t = value[i];
				result = result + t.ToString() + ",";
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the elements of the longer array that the shorter one lacks, compared with Equals.
	/// Equal lengths or no difference return null. For example, {1,2,3} and {2} give {1,3}.
	/// </summary>
	public static T[] Except<T>(T[] a, T[] b)
	{
		List<T> list = new List<T>();
		if (a.Length == b.Length)
		{
			return null;
		}
		T[] longer;
		T[] shorter;
		if (a.Length > b.Length)
		{
			longer = a;
			shorter = b;
		}
		else
		{
			longer = b;
			shorter = a;
		}
		foreach (T item in longer)
		{
			if (!Array.Exists<T>(shorter, (T element) => element.Equals(item)))
			{
				list.Add(item);
			}
		}
		if (list.Count <= 0)
		{
			return null;
		}
		return list.ToArray();
	}
}
