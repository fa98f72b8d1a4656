/*
 * Pairs a type name with a string; the static list starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatStepType
{
    public string typeName;
    public string someString;

    public static List<CombatStepType> types = new List<CombatStepType>();

}
