// Replacement for CodeStage Anti-Cheat obscured types: each holds its plain value (no encryption).
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt : System.IEquatable<ObscuredInt>
	{
		readonly int v;
		ObscuredInt(int value) { v = value; }
		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.v;
		public static ObscuredInt operator ++(ObscuredInt a) => new ObscuredInt(a.v + 1);
		public static ObscuredInt operator --(ObscuredInt a) => new ObscuredInt(a.v - 1);
		public bool Equals(ObscuredInt o) => v == o.v;
		/// <summary>
		/// Equals(object) here also returns true for a plain int holding the same value, while the
		/// package's ObscuredInt returns false for anything that is not an ObscuredInt.
		/// </summary>
		public override bool Equals(object o) => o is ObscuredInt x ? v == x.v : o is int i && v == i;
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v.ToString();
		public string ToString(string format) => v.ToString(format);
	}

	public struct ObscuredFloat : System.IEquatable<ObscuredFloat>
	{
		readonly float v;
		ObscuredFloat(float value) { v = value; }
		public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
		public static implicit operator float(ObscuredFloat value) => value.v;
		public static ObscuredFloat operator ++(ObscuredFloat a) => new ObscuredFloat(a.v + 1);
		public static ObscuredFloat operator --(ObscuredFloat a) => new ObscuredFloat(a.v - 1);
		public bool Equals(ObscuredFloat o) => v.Equals(o.v);
		public override bool Equals(object o) => o is ObscuredFloat x ? v.Equals(x.v) : o is float f && v.Equals(f);
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v.ToString();
		public string ToString(string format) => v.ToString(format);
	}

	public struct ObscuredBool : System.IEquatable<ObscuredBool>
	{
		readonly bool v;
		ObscuredBool(bool value) { v = value; }
		public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
		public static implicit operator bool(ObscuredBool value) => value.v;
		public bool Equals(ObscuredBool o) => v == o.v;
		public override bool Equals(object o) => o is ObscuredBool x ? v == x.v : o is bool b && v == b;
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v.ToString();
	}

	public struct ObscuredVector3 : System.IEquatable<ObscuredVector3>
	{
		readonly Vector3 v;
		ObscuredVector3(Vector3 value) { v = value; }
		public static implicit operator ObscuredVector3(Vector3 value) => new ObscuredVector3(value);
		public static implicit operator Vector3(ObscuredVector3 value) => value.v;
		public bool Equals(ObscuredVector3 o) => v.Equals(o.v);
		public override bool Equals(object o) => o is ObscuredVector3 x ? v.Equals(x.v) : o is Vector3 w && v.Equals(w);
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v.ToString();
	}

	public sealed class ObscuredString : System.IEquatable<ObscuredString>
	{
		readonly string v;
		ObscuredString(string value) { v = value; }
		public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
		public static implicit operator string(ObscuredString value) => value?.v;
		public static bool operator ==(ObscuredString a, ObscuredString b) => a?.v == b?.v;
		public static bool operator !=(ObscuredString a, ObscuredString b) => a?.v != b?.v;
		public bool Equals(ObscuredString o) => o is not null && v == o.v;
		public override bool Equals(object o) => o is ObscuredString x ? v == x.v : o is string s && v == s;
		public override int GetHashCode() => v.GetHashCode();
		public override string ToString() => v;
	}
}
