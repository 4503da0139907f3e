using UnityEngine;

/// <summary>
/// The level's isometric projection. Units live in a 3D space: x and z on the ground, y up. The
/// level is drawn on the iso plane that the orthographic level camera looks at (x right, y up, z
/// away from the camera), and its scene markers are placed on that plane relative to the level,
/// which lies at the world origin as CameraControl's bounds take it.
/// The projection is the 3D space seen by a camera turned 45 degrees about the vertical and
/// tilted 30 degrees down:
///   iso x = (x - z) * cos45
///   iso y = (x + z) * sin45 * sin30 + y * cos30
///   iso z = (x + z) * sin45 * cos30 - y * sin30   (depth, larger is further away)
/// </summary>
public static class IsoUtility
{
    const float Cos45 = 0.70710678f;
    const float Sin30 = 0.5f;
    const float Cos30 = 0.86602540f;

    /// <summary>
    /// The turn of the iso camera, so a model drawn on the iso plane shows the unit's 3D pose.
    /// </summary>
    internal static readonly Quaternion ViewRotation = Quaternion.Euler(30f, 45f, 0f);

    public static Vector3 Vec3DToIso(Vector3 pos)
    {
        float across = pos.x - pos.z;
        float along = pos.x + pos.z;
        return new Vector3(across * Cos45,
                           along * Cos45 * Sin30 + pos.y * Cos30,
                           along * Cos45 * Cos30 - pos.y * Sin30);
    }

    /// <summary>
    /// The 3D point at the given height that shows at the iso point's x and y; the iso depth is
    /// not used, so a ray origin or a marker at any depth gives the same point.
    /// </summary>
    public static Vector3 VecIsoTo3D(Vector3 iso, float height)
    {
        float across = iso.x / Cos45;
        float along = (iso.y - height * Cos30) / (Cos45 * Sin30);
        return new Vector3((along + across) * 0.5f, height, (along - across) * 0.5f);
    }

    /// <summary>
    /// Screen pixels of a 3D point, through the level camera.
    /// </summary>
    public static Vector3 Vec3DToScreen(Vector3 pos)
    {
        return Camera.main.WorldToScreenPoint(Vec3DToIso(pos));
    }

    /// <summary>
    /// Distance on the ground, leaving height out.
    /// </summary>
    public static float HoritalDistance(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dz = a.z - b.z;
        return Mathf.Sqrt(dx * dx + dz * dz);
    }
}
