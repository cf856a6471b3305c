/*
 * Converts between the four FaceDirection values and their unit vectors, z-axis rotations and
 * array indices, and snaps any 2D vector to the closest of the four. Every switch throws
 * NotImplementedException for a value outside the four listed cases.
 */
using System;
using UnityEngine;

public class FaceDirectionUtil
{
    /// <summary>
    /// Rotates about the z axis by the angle from GetEulerAngle, e.g. Up gives a 90 degree turn.
    /// </summary>
    public static Quaternion GetAngle(FaceDirection dir)
    {
        return Quaternion.AngleAxis(GetEulerAngle(dir), Vector3.forward);
    }

    public static Vector2 GetVector(FaceDirection dir)
    {
        return dir switch
        {
            FaceDirection.Left => Vector2.left,
            FaceDirection.Right => Vector2.right,
            FaceDirection.Up => Vector2.up,
            FaceDirection.Down => Vector2.down,
            _ => throw new NotImplementedException(),
        };
    }

    public static float GetEulerAngle(FaceDirection dir)
    {
        return dir switch
        {
            FaceDirection.Left => 180,
            FaceDirection.Right => 0,
            FaceDirection.Up => 90,
            FaceDirection.Down => 270,
            _ => throw new NotImplementedException(),
        };
    }

    /// <summary>
    /// Picks the unit vector nearest the normalized input; strict less-than keeps the earlier enum
    /// value on ties, so (1, 1) is about 0.765 from both Right and Up and yields Right.
    /// </summary>
    public static FaceDirection GetNearestFaceDirection(Vector2 vector)
    {     

        // A zero vector can't be normalized, so it falls back to Right.
        if(vector.magnitude == 0)
        {
            return FaceDirection.Right; //default direction
        }
        Vector2 normVector = vector.normalized;
        float minDist = float.MaxValue;
        FaceDirection minDir = FaceDirection.Right; //default direction
        foreach (FaceDirection dir in Enum.GetValues(typeof(FaceDirection)))
        {
            Vector2 dirVec = GetVector(dir);
            if((dirVec-normVector).magnitude < minDist)
            {
                minDir = dir;
                minDist = (dirVec-normVector).magnitude;
            }
        }
        return minDir;
    }

    /// <summary>
    /// Indices follow the enum declaration order, and IndexFaceDirection below is the exact
    /// inverse.
    /// </summary>
    public static int FaceDirectionIndex(FaceDirection dir)
    {
        return dir switch
        {
            FaceDirection.Left => 0,
            FaceDirection.Right => 1,
            FaceDirection.Up => 2,
            FaceDirection.Down => 3,
            _ => throw new NotImplementedException(),
        };
    }

    public static FaceDirection IndexFaceDirection(int index)
    {
        return index switch
        {
            0 => FaceDirection.Left,
            1 => FaceDirection.Right,
            2 => FaceDirection.Up,
            3 => FaceDirection.Down,
            _ => throw new NotImplementedException(),
        };
    }
}
