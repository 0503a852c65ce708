/*
 * Returns a random localized tip. GetNumberOfTips counts the consecutive keys Tips0, Tips1 and so
 * on found in the Localization instance and caches the count.
 */
using System;
using UnityEngine;

public static class TipsManager
{
    static int numberOfTips;
    static string tipsName = "Tips";

    public static int GetNumberOfTips()
    {
        // A count of zero is not treated as cached, so the scan runs again on each call until a
        // tip key exists.
        if (numberOfTips <= 0)
        {
            Localization localization = Localization.instance;
            if (localization != null)
            {
                int index = 0;
                while (localization.ContainsKey(tipsName + index))
                {
                    index++;
                }

                numberOfTips = index;
            }
            else
            {
                numberOfTips = 0;
            }
        }
        return numberOfTips;
    }

    public static string GetRandomTips()
    {
        int numbersOfTips = GetNumberOfTips();
        // With int bounds Range excludes the maximum, so 3 tips yield index 0, 1 or 2.
        int rand = UnityEngine.Random.Range(0, numbersOfTips);

        return Localization.instance.Get(tipsName + rand);
    }
}
