/*
 * Caches percent label strings such as "0%" to "100%" in a static list indexed by value, and grows
 * the list on demand so repeated lookups reuse the same string instances.
 */
using System.Collections.Generic;

public static class PersentStringsHolder
{
    private static List<string> percents;

    static PersentStringsHolder()
    {
        percents = new List<string>();
        Create(100);
    }

    public static void Create(int to)
    {
        if (percents.Count > to)
            return;
        for (int i = percents.Count; i < to+1; i++)
        {
            percents.Add(i + "%");
        }
    }

    public static string GetPersent(int index)
    {
        if (index >= percents.Count)
        {
            Create(index);
        }
        return percents[index];
    }

    public static string GetPersent(float value)
    {
        // The cast truncates toward zero, so 45.9 gives "45%".
        return GetPersent((int)value);
    }
}
