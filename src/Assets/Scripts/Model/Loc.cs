/*
 * Returns a term's I2 translation, or logs an error and returns the key itself when the
 * translation is empty.
 */
using I2.Loc;
using UnityEngine;

public class Loc
{
	public static string Get(string msg)
	{
		var term = LocalizationManager.GetTermTranslation (msg);

        if (string.IsNullOrEmpty(term))
        {
			Debug.LogError("Term " + msg + " is empty or don't exist");
			return msg;
		}

		return term;
	}
}
