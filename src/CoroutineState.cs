/// <summary>
/// Coroutine lifecycle states: ready, running and finished, numbered 0 to 2.
/// </summary>
public enum CoroutineState
{
	Ready, 
	Running, 
	Finished
}
