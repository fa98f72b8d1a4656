/*
 * Records the colliders that enter this floor's trigger and drops them as they leave. When
 * disabled, it sends OnTriggerExit with its own collider to each recorded object, then empties the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FloorScript : MonoBehaviour
{
    public FloorTypes floorType;

    [HideInInspector]
    public List<Collider> colliders;

    void Awake()
    {
        colliders = new List<Collider>();
    }

    void OnEnable()
    {
        // Replays entry to each collider still recorded, passing this object's collider as the
        // argument.
        foreach(Collider c in colliders)
        {
            if (c != null && GetComponent<Collider>() != null)
                c.gameObject.SendMessage("OnTriggerEnter", GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A collider entering twice is stored twice, and each exit removes one copy.
        colliders.Add(other);
    }

    void OnTriggerExit(Collider other)
    {
        colliders.Remove(other);
    }

    void OnDisable()
    {
        foreach (Collider c in colliders)
        {
            if (c != null && GetComponent<Collider>() != null)
                c.gameObject.SendMessage("OnTriggerExit", GetComponent<Collider>(), SendMessageOptions.DontRequireReceiver);
        }
        colliders.Clear();
    }
}
