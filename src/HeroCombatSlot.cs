/*
 * Keeps one combat slot per CombatDirection in a static dictionary. Each slot holds two audio
 * sources and two TBE filters, taken from the object itself or from its two named children.
 * Constructing a slot for a direction that already has one clears the old slot and replaces it.
 * HighlightDirection flags the matching slot, and HeroCombatSlotSorter orders slots by direction
 * value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroCombatSlot
{
    public GameObject gameObject;

    public AudioSource audioSource1;
    public AudioSource audioSource2;

    public TBE.Components.TBE_SourceControl filter1;
    public TBE.Components.TBE_SourceControl filter2;

    public CombatDirection direction;

    public bool highlighted;

    public HeroCombatSlot(CombatDirection direction, GameObject gameObject)
    {
        this.direction = direction;
        this.gameObject = gameObject;

        int childCount = this.gameObject.transform.childCount;

        // With no children, both sources and both filters are the object's own. With two children,
        // the children named Action and Reaction must both exist. Any other child count leaves all
        // four references null.
        if (childCount == 0)
        {
            audioSource1 = audioSource2 = this.gameObject.GetComponent<AudioSource>();
            filter1 = filter2 = this.gameObject.GetComponent<TBE.Components.TBE_SourceControl>();
        }
        else if (childCount == 2)
        {
            GameObject child1 = this.gameObject.transform.FindChild("Action").gameObject;
            GameObject child2 = this.gameObject.transform.FindChild("Reaction").gameObject;
            
            audioSource1 = child1.GetComponent<AudioSource>();
            audioSource2 = child2.GetComponent<AudioSource>();

            filter1 = child1.GetComponent<TBE.Components.TBE_SourceControl>();
            filter2 = child2.GetComponent<TBE.Components.TBE_SourceControl>();
        }

        // The previous slot is cleared and removed before the new one is added, since
        // Dictionary.Add throws on a duplicate key.
        if (masterSlotDic.ContainsKey(direction))
        {
            HeroCombatSlot slot = HeroCombatSlot.getSlot(direction);
            slot.Destroy();

            masterSlotDic.Remove(direction);
        }

        masterSlotDic.Add(direction, this);
    }

    public static Dictionary<CombatDirection, HeroCombatSlot> masterSlotDic = new Dictionary<CombatDirection, HeroCombatSlot>();

    public AudioSource audioSource
    {
        get { return audioSource1; }
    }

    public static HeroCombatSlot getSlot(CombatDirection direction)
    {
        HeroCombatSlot slot;

        masterSlotDic.TryGetValue(direction, out slot);

        return slot;
    }

    /// <summary>
    /// Clears every reference and resets direction to CombatDirection.MENUVOICE; it does not remove
    /// the slot from masterSlotDic.
    /// </summary>
    public void Destroy()
    {
        direction = CombatDirection.MENUVOICE;
        gameObject = null;
        audioSource1 = null;
        audioSource2 = null;
        filter1 = null;
        filter2 = null;
    }

    /// <summary>
    /// Compares each slot's own direction field rather than its key, so a slot cleared by Destroy
    /// is highlighted only for MENUVOICE.
    /// </summary>
    public static void HighlightDirection(CombatDirection direction)
    {
        foreach (KeyValuePair<CombatDirection, HeroCombatSlot> kvp in masterSlotDic)
        {
            kvp.Value.highlighted = (direction == kvp.Value.direction);
        }
    }
}

public class HeroCombatSlotSorter : IComparer<HeroCombatSlot>
{
    /// <summary>
    /// Orders by the enum's underlying value; equal directions compare as 0.
    /// </summary>
    public int Compare(HeroCombatSlot s1, HeroCombatSlot s2)
    {
        if (s1.direction == s2.direction)
            return 0;

        if (s1.direction < s2.direction)
            return -1;

        return 1;
    }
}
