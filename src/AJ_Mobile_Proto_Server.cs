/*
 * Starts a legacy Unity network server for up to four connections on port 25000, using NAT
 * punchthrough when there is no public address, and lists it with the master server.
 */
using UnityEngine;

public class AJ_Mobile_Proto_Server : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Network.InitializeServer(4, 25000,!Network.HavePublicAddress());
		MasterServer.RegisterHost( "AJ_Mobile", "Jamaa" );
	}

	void OnServerInitialized()
	{
		Dbg.LogError( "Server inited" );
	}
}
