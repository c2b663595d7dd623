using WyrmTale;

///<summary>
///A simple delegate to pass data as a parameter.
///</summary>
public delegate void delegateNetworkFail (string message);
