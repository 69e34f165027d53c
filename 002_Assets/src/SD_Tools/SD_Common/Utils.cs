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
	public static ScreenSize NGUIScreenSize()
	{
		UIRoot uIRoot = UnityEngine.Object.FindObjectOfType<UIRoot>();
		if (uIRoot != null)
		{
			ScreenSize screenSize = new ScreenSize();
			float num = (float)uIRoot.activeHeight / (float)Screen.height;
			screenSize.height = Mathf.CeilToInt((float)Screen.height * num);
			screenSize.width = Mathf.CeilToInt((float)Screen.width * num);
			return screenSize;
		}
		return null;
	}

	public static int[] UnitsDigitQuickSort(int[] numbers, int left, int right)
	{
		if (left < right)
		{
			int num = numbers[(left + right) / 2];
			int num2 = left - 1;
			int num3 = right + 1;
			while (true)
			{
				int[] array;
				int num4;
				do
				{
					array = numbers;
					num4 = num2 + 1;
					num2 = num4;
				}
				while (array[num4] < num && num2 < right);
				int[] array2;
				int num5;
				do
				{
					array2 = numbers;
					num5 = num3 - 1;
					num3 = num5;
				}
				while (array2[num5] > num && num3 > 0);
				if (num2 >= num3)
				{
					break;
				}
				Utils.Swap(numbers, num2, num3);
			}
			Utils.UnitsDigitQuickSort(numbers, left, num2 - 1);
			Utils.UnitsDigitQuickSort(numbers, num3 + 1, right);
		}
		return numbers;
	}

	private static void Swap(int[] numbers, int i, int j)
	{
		int num = numbers[i];
		numbers[i] = numbers[j];
		numbers[j] = num;
	}

	public static GameObject[] GetChildsGameObject(Transform trans)
	{
		GameObject[] array = new GameObject[trans.childCount];
		for (int i = 0; i < trans.childCount; i++)
		{
			array[i] = trans.GetChild(i).gameObject;
		}
		return array;
	}

	public static string Array2String<T>(T[] value)
	{
		string text = string.Empty;
		if (value != null)
		{
			T[] array = value;
			for (int i = 0; i < array.Length; i++)
			{
				T t = array[i];
				text = text + t.ToString() + ",";
			}
		}
		return text;
	}

	public static T[] Except<T>(T[] a, T[] b)
	{
		List<T> list = new List<T>();
		if (a.Length == b.Length)
		{
			return null;
		}
		T[] array;
		T[] array2;
		if (a.Length > b.Length)
		{
			array = a;
			array2 = b;
		}
		else
		{
			array = b;
			array2 = a;
		}
		T[] array3 = array;
		foreach (T t in array3)
		{
			T item = t;
			if (!Array.Exists<T>(array2, (T element) => element.Equals(item)))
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
