/*
 * Enumerates the kinds of ground surface a floor can have.
 */
using UnityEngine;
  
public enum FloorTypes 
{
	GRASS,
	MUD,
	STONE,
	SAND,
	WET,
	SOIL,
	WOOD,
	SNOW,
    ROCK,
    FROZEN,
    PEBBLE,
}
