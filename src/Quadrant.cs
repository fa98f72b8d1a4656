/*
 * Names four quadrants, Q1 through Q4, for picking one region.
 */
using UnityEngine;

public enum Quadrant
{
	Q1,
	Q2,
	Q3,
	Q4,

	//where applicable. Use when nothing is selected
	NULL,
}
