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
        // The feedback post goes to the web API that the WEB_API_URL setting names (NetworkManager), never to the chart's fixed address.
        if (inDefID == URLDefDefines.FEEDBACK)
        {
            return NetworkManager.WebAPIURL + "feedback";
        }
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
