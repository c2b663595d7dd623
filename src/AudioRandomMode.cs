/// <summary>
/// Clip selection orders for sounds with several variants, implicitly numbered.
/// </summary>
[System.Serializable]
public enum AudioRandomMode
{
	NotSameTwice, 
	Sequence, 
	SequenceRandomStart
}
