/// <summary>
/// Holds one list-free identifier, "20594", under the name FACTS as a compile-time string constant.
/// </summary>
public class LoadingDefDefines {
	public const string FACTS = "20594";
}
