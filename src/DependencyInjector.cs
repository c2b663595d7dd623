using System.Reflection;

/// <summary>
/// Fills an object's empty manager fields with the running managers (their static instance).
/// </summary>
public static class DependencyInjector
{
	public static void InitializeInstance(object inInstance)
	{
		if (inInstance == null) return;
		foreach (FieldInfo field in inInstance.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
		{
			if (!typeof(ManagerBase).IsAssignableFrom(field.FieldType) || field.GetValue(inInstance) as ManagerBase != null) continue;
			PropertyInfo instanceProp = field.FieldType.GetProperty("instance", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
			if (instanceProp != null) field.SetValue(inInstance, instanceProp.GetValue(null, null));
		}
	}
}
