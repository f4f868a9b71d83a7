/*
 * Stores a per-level completion state for 36 levels in PlayerPrefs as a comma-separated string. A
 * state of 2 marks a normal completion, 1 marks a skip and 0 marks neither. Loading rebuilds the
 * list from maxOpenedLevel when the key is missing or any entry fails to parse. Each setter loads,
 * changes one entry and saves again.
 */
using UnityEngine;

// ReSharper disable once CheckNamespace

namespace Obneria.Ui.Components
{
	public class LevelsCheck
	{
		public static int[] LoadLevelsCheck()
		{
			if (!PlayerPrefs.HasKey("LevelsCheck")) return InitLevelsCheck();
			var numbersLevelsString = PlayerPrefs.GetString("LevelsCheck").Split(',');
			D.Log("load", numbersLevelsString);
			var result = new int[36];
			for (var i = 0; i < numbersLevelsString.Length; i++)
			{
				try
				{
					result[i] = int.Parse(numbersLevelsString[i]);
				}
				catch (System.Exception e)
				{
					D.Log("ОШИБКА ЗАГРУЗКИ!!!", e.Message);
					// One bad entry discards the whole saved list and replaces it with a freshly
					// built default.
					return InitLevelsCheck();
				}
			}

			return result;
		}

		public static int[] InitLevelsCheck()
		{
			var result = new int[36];
			var maxLevel = PlayerPrefs.GetInt("maxOpenedLevel");
			for (var i = 0; i < result.Length; i++)
			{
				// If maxOpenedLevel is 3, indices 0 to 3 are set to 2. When the key is missing,
				// GetInt returns 0, so index 0 is still marked.
				if (i < maxLevel + 1)
				{
					result[i] = 2;
				}
				else
				{
					result[i] = 0;
				}
			}

			SaveLevelsCheck(result);
			return result;
		}

		public static void SaveLevelsCheck(int[] check)
		{
			var numbersLevelsString = new string[check.Length];
			for (var i = 0; i < check.Length; i++)
				numbersLevelsString[i] = check[i].ToString();
			PlayerPrefs.SetString("LevelsCheck", string.Join(",", numbersLevelsString));
			D.Log("save", string.Join(",", numbersLevelsString));
		}

		public static void SetNormalComplete(int level)
		{
			var check = LoadLevelsCheck();
			// Level numbers are zero-based indices; a value at or past the array length is ignored
			// without saving.
			if (level < check.Length)
			{
				check[level] = 2;
				SaveLevelsCheck(check);
			}
		}

		public static void SetSkipComplete(int level)
		{
			var check = LoadLevelsCheck();
			if (level < check.Length)
			{
				check[level] = 1;
				SaveLevelsCheck(check);
			}
		}
	}
}
