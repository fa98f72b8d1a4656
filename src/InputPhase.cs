/*
 * The stages an input goes through, from beginning through ongoing to final.
 */
using UnityEngine;

public enum InputPhase
{
	BEGIN,
	BEGAN,
	ON,
	END,
	ENDED,
	FINAL
}
