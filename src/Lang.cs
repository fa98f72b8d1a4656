/*
 * The supported languages, Spanish, English and French, plus NULL for none.
 */
using UnityEngine;

public enum Lang
{
	ES,
	EN,
	FR,
	NULL
}
