/*
 * Places snake node items from a pool at heights within a range. Two overloads spread several
 * items apart vertically by rejection sampling. The other two place one item at a random height
 * with a given rotation. Overloads taking _count also pass it to the item's Appear.
 */
using System.Collections.Generic;
using UnityEngine;

public class SnakeItemSpawnControl : MonoBehaviour
{
    [SerializeField]
    private FallObjectPool snakeNodeItemPool;

    public void ItempSpawn(float _bottomY, float _topY, int _spawnCount, int _count)
    {
        bool excuteFlag = false;
        List<float> listY = new List<float>();
        float spawnY = 0f;

        for (int i = 0; i < _spawnCount; ++i)
        {
            // The required gap starts at 3 and shrinks by 0.03 per comparison, so a long search
            // relaxes it: after 100 comparisons it is 0, nothing is closer than that, and the
            // candidate is accepted.
            float failCount = 0.0f;
            while (true)
            {
                excuteFlag = false;
                spawnY = UnityEngine.Random.Range(_bottomY, _topY);
                for(int k = 0; k < listY.Count; ++k)
                {
                    // Absolute values are compared, so heights of -2 and 2 count as the same.
                    if(Mathf.Abs(Mathf.Abs(listY[k]) - Mathf.Abs(spawnY)) < 3.0f - failCount)
                    {
                        excuteFlag = true;
                        failCount += 0.03f;
                        break;
                    }
                    failCount += 0.03f;
                }
                if (!excuteFlag)
                    break;
            }
            listY.Add(spawnY);
            SnakeNodeItem snakeItem = snakeNodeItemPool.FallObjectPooling() as SnakeNodeItem;
            snakeItem.Appear(_count);
            // Items sit on the vertical axis at x and z zero, turned to a random angle about the
            // world up axis.
            snakeItem.gameObject.transform.position = spawnY * Vector3.up;
            snakeItem.gameObject.transform.rotation = Quaternion.AngleAxis(GetRandom.GetRandomCount(0.0f, 360.0f), Vector3.up);
        }
    }
    public void ItempSpawn(float _bottomY, float _topY, int _spawnCount)
    {
        bool excuteFlag = false;
        List<float> listY = new List<float>();
        float spawnY = 0f;

        for (int i = 0; i < _spawnCount; ++i)
        {
            // Same shrinking gap: 3 minus 0.03 per comparison, so the loop always ends.
            float failCount = 0;
            while (true)
            {
                excuteFlag = false;
                spawnY = UnityEngine.Random.Range(_bottomY, _topY);
                for(int k = 0; k < listY.Count; ++k)
                {
                    if(Mathf.Abs(Mathf.Abs(listY[k]) - Mathf.Abs(spawnY)) < 3.0f - failCount)
                    {
                        excuteFlag = true;
                        failCount += 0.03f;
                        break;
                    }
                    failCount += 0.03f;
                }
                if (!excuteFlag)
                    break;
            }
            // Unlike the _count overload, Appear is not called on the item here.
            listY.Add(spawnY);
            SnakeNodeItem snakeItem = snakeNodeItemPool.FallObjectPooling() as SnakeNodeItem;
            snakeItem.gameObject.transform.position = spawnY * Vector3.up;
            snakeItem.gameObject.transform.rotation = Quaternion.AngleAxis(GetRandom.GetRandomCount(0.0f, 360.0f), Vector3.up);
        }
    }

    public void ItempSpawn(float _bottomY, float _topY, Quaternion _spawnQuaternion)
    {
        SnakeNodeItem snakeItem = snakeNodeItemPool.FallObjectPooling() as SnakeNodeItem;
        // Height is drawn from GetRandom between the two bounds; no spacing against other items is
        // kept.
        snakeItem.gameObject.transform.position = GetRandom.GetRandomCount(_bottomY, _topY) * Vector3.up;
        snakeItem.gameObject.transform.rotation = _spawnQuaternion;
    }
    public void ItempSpawn(float _bottomY, float _topY, Quaternion _spawnQuaternion, int _count)
    {
        SnakeNodeItem snakeItem = snakeNodeItemPool.FallObjectPooling() as SnakeNodeItem;
        snakeItem.gameObject.transform.position = GetRandom.GetRandomCount(_bottomY, _topY) * Vector3.up;
        snakeItem.gameObject.transform.rotation = _spawnQuaternion;
        // Appear is called after positioning, here with the given count.
        snakeItem.Appear(_count);
    }
}
