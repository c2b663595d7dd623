using UnityEngine;

public class AJ_Mobile_Proto_Client : MonoBehaviour
{
	private HostData[] hostList;

	// Use this for initialization
	void Start ()
	{
		// Asks the master server for games registered under the same type name the prototype
		// server uses.
		MasterServer.RequestHostList( "AJ_Mobile" );
	}

	void OnMasterServerEvent( MasterServerEvent msEvent )
	{
		if( msEvent == MasterServerEvent.HostListReceived)
		{
			//Server returned list of games on master host.
			hostList = MasterServer.PollHostList();
			// Connects only to the first listed host; an empty list does nothing.
			if(hostList.Length > 0)
			{
				Dbg.LogError( "Connecting to host " + hostList[ 0 ].gameName );
				Network.Connect( hostList[ 0 ] );
			}
		}
	}
}
