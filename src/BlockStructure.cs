/*
 * Models a placeable structure that charges and rewards visiting people and seats riders at fixed
 * offsets. PersonArrived adds PersonPrice to the placement manager's gold and adds the three gain
 * fields to the person's stats. AddRider claims a random free offset and returns its index,
 * RemoveRider frees it, and RandomAttractionPoint turns that index into a world position; these
 * three share the _occupied flags. Placed and Deleted do nothing here but are virtual for
 * subclasses.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockStructure : MonoBehaviour
{

    public Vector3 AnchorPointOffset;
    public Vector3[] AttractionOffsets;
    public Vector3 StartingScale = Vector3.one;

    public int PersonPrice;
    public int HappinessGain;
    public int FoodGain;
    public int SanitaryGain;
    public float RideTime;

    public int Cost = 50;
    public string Name;

    public MeshRenderer Renderer;
    /// <summary>
    /// One flag per attraction offset, sized from AttractionOffsets on the first AddRider call and
    /// kept at that length afterwards.
    /// </summary>
    private bool[] _occupied;

    public virtual void Placed(int x, int y)
    {
    }

    public virtual void Deleted(int x, int y)
    {
    }

    public virtual void PersonArrived(Person person)
    {
        Singleton<PlacementManager>.Instance.AddGold(PersonPrice);
        person.Happiness += HappinessGain;
        person.Food += FoodGain;
        person.Sanitation += SanitaryGain;
    }

    private List<int> availableLocations;
    /// <summary>
    /// In-place Fisher-Yates shuffle: from the last index down, each element swaps with a random
    /// index at or below it.
    /// </summary>
    private int[] Shuffle(int[] input)
    {
        for (int i = input.Length - 1; i > 0; i--)
        {
            int k = Random.Range(0, i + 1);
            int value = input[k];
            input[k] = input[i];
            input[i] = value;
        }
        return input;
    }

    public int AddRider()
    {
        // pick an attraction offset target at random, that has meet whatever
        // requirements this ride has
        if (availableLocations == null)
        {
            availableLocations = new List<int>();
        }
        else
        {
            availableLocations.Clear();
        }

        if (_occupied == null)
        {
            _occupied = new bool[AttractionOffsets.Length];
        }

        for (int i = 0; i < _occupied.Length; i++)
        {
            if (!_occupied[i])
            {
                availableLocations.Add(i);
            }
        }

        // -1 means every offset is taken or there are none; it is not a valid index for
        // RemoveRider or RandomAttractionPoint.
        if (availableLocations.Count == 0) return -1;

        int index = Shuffle(availableLocations.ToArray())[0];

        _occupied[index] = true;

        return index;
    }

    public void RemoveRider(int index)
    {
        _occupied[index] = false;
    }

    public Vector3 RandomAttractionPoint(int index)
    {
        Vector3 raw = AttractionOffsets[index];
        float angle = transform.localEulerAngles.y * Mathf.Deg2Rad;

        // Rotates the offset by the object's yaw; at 90 degrees an offset of (1, 0, 0) becomes x
        // 0, z -1.
        float x = Mathf.Cos(angle) * raw.x + Mathf.Sin(angle) * raw.z;
        float z = -Mathf.Sin(angle) * raw.x + Mathf.Cos(angle) * raw.z;

        // Jitter of up to 0.05 applies to x and z only; the height comes straight from the offset.
        float leftRightOffset = UnityEngine.Random.Range(-0.05f, 0.05f);
        float upDownOffset = UnityEngine.Random.Range(-0.05f, 0.05f);

        Vector3 p = transform.position;
        p.x += x + leftRightOffset;
        p.y += raw.y;
        p.z += z + upDownOffset;
        return p;
    }

    public bool GivesHappy()
    {
        return HappinessGain > 0;
    }
    public bool GivesFood()
    {
        return FoodGain > 0;
    }

    protected void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + AnchorPointOffset, .25f);
        if (AttractionOffsets != null)
        {
            Gizmos.color = Color.green;
            for (int i = 0; i < AttractionOffsets.Length; i++)
            {
                Gizmos.DrawSphere(transform.position + AttractionOffsets[i], .25f);
            }
        }
    }

}
