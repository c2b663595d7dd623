/*
 * Holds the web API and SFS connection settings for one server environment.
 */
using UnityEngine;

public class ServerEnvironment
{
    public string webAPIURL;
    public string sfsURL;
    public int	  sfsPort;
    public string blueboxURL;
    public int blueboxPort;
    public bool isDebug;
    public bool isUrlHardcoded;

    public ServerEnvironment(string inWebAPIURL, string inSFSURL, int inSFSPort, int inBlueboxPort,  bool inIsDebug)
    {
        webAPIURL   = inWebAPIURL;
        sfsURL	    = inSFSURL;
        sfsPort	    = inSFSPort;
        blueboxPort = inBlueboxPort;
        isDebug	    = inIsDebug;
        // True whenever a non-empty SFS URL is supplied; the constructor never sets blueboxURL.
        isUrlHardcoded = !string.IsNullOrEmpty(inSFSURL);
    }

    public override string ToString()
    {
        return "webApi=" + webAPIURL + "  sfsURL=" + sfsURL;
    }
}
