using UnityEngine;

/// <summary>
/// Lookup table of URLDef rows, plus a tier-aware address lookup.
/// </summary>
public class URLChartData : ChartDataObject<URLDef, URLChartData>
{
    public static string GetUrlForCurrTierWithDefID(string inDefID)
    {
        // Stays empty when no def matches the ID.
        string result = string.Empty;
        URLDef defWithDefID = GetDefWithDefID(inDefID, true);
        if (defWithDefID != null)
        {
            switch (SingletonManagerBase<GlobalSettingsManager>.instance.serverTier)
            {
                case ServerTier.PROD:
                    result = defWithDefID.prod;
                    return result;
                case ServerTier.STAGE:
                    result = defWithDefID.stage;
                    return result;
            }
            // Any tier other than PROD or STAGE falls back to the dev address.
            result = defWithDefID.dev;
        }
        return result;
    }
}
