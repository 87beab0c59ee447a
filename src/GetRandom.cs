/*
 * Returns a float between the two bounds from Unity's Random.Range.
 */
using UnityEngine;

public class GetRandom
{
    public static float GetRandomCount(float _startNum, float _endNum)
    {
        return Random.Range(_startNum, _endNum);
    }
}
