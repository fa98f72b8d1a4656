/*
 * Holds a single LangConfig reference and has no behaviour of its own.
 */
using UnityEngine;

///////////////////////////////////////////////
/// Difficulty Config
///////////////////////////////////////////////
public class DifficultyConfig : MonoBehaviour
{
    public LangConfig langConfigObject;
}
