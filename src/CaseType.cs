/// <summary>
/// Letter case transforms: all upper, all lower, or first letter upper.
/// </summary>
public enum CaseType
{
	AllUpper, 
	AllLower, 
	FirstUpper
}
