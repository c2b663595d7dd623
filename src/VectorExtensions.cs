/// <summary>
/// Extension methods that replace chosen components of a Vector2 or Vector3 in place, plus an exact
/// equality test. Each setter builds a new vector from the given values and the receiver's
/// untouched components. It assigns the new vector through the ref receiver, so the caller's
/// variable changes. Because the receiver is passed by ref, the setters can be called only on
/// variables and fields, not on properties such as transform.position.
/// </summary>
public static class VectorExtensions {
    public static void SetX(this ref UnityEngine.Vector2 inVector2, float inX) {
        inVector2 = new UnityEngine.Vector2 (inX, inVector2.y);
    }

    public static void SetY(this ref UnityEngine.Vector2 inVector2, float inY) {
        inVector2 = new UnityEngine.Vector2 (inVector2.x, inY);
    }

    public static void SetXY(this ref UnityEngine.Vector2 inVector2, float inX, float inY) {
        inVector2 = new UnityEngine.Vector2 (inX, inY);
    }

    public static void SetX(this ref UnityEngine.Vector3 inVector3, float inX) {
        inVector3 = new UnityEngine.Vector3 (inX, inVector3.y, inVector3.z);
    }

    public static void SetY(this ref UnityEngine.Vector3 inVector3, float inY) {
        inVector3 = new UnityEngine.Vector3 (inVector3.x, inY, inVector3.z);
    }

    public static void SetZ(this ref UnityEngine.Vector3 inVector3, float inZ) {
        inVector3 = new UnityEngine.Vector3 (inVector3.x, inVector3.y, inZ);
    }

    public static void SetXY(this ref UnityEngine.Vector3 inVector3, float inX, float inY) {
        inVector3 = new UnityEngine.Vector3 (inX, inY, inVector3.z);
    }

    public static void SetXZ(this ref UnityEngine.Vector3 inVector3, float inX, float inZ) {
        inVector3 = new UnityEngine.Vector3 (inX, inVector3.y, inZ);
    }

    public static void SetYZ(this ref UnityEngine.Vector3 inVector3, float inY, float inZ) {
        inVector3 = new UnityEngine.Vector3 (inVector3.x, inY, inZ);
    }

    public static void SetXYZ(this ref UnityEngine.Vector3 inVector3, float inX, float inY, float inZ) {
        inVector3 = new UnityEngine.Vector3 (inX, inY, inZ);
    }

    /// <summary>
    /// Compares the components with exact float equality, unlike Unity's == operator, which treats
    /// nearly equal vectors as equal; values that differ in their last bit are unequal here.
    /// </summary>
    public static bool IsEqual(this UnityEngine.Vector3 inVector3_1, UnityEngine.Vector3 inVector3_2) {
        return inVector3_1.x == inVector3_2.x && inVector3_1.y == inVector3_2.y && inVector3_1.z == inVector3_2.z;
    }
}
