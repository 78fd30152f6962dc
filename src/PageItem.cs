/*
 * Pairs a page number with whether that page has been found.
 */
using UnityEngine;

public struct PageItem
{
	public bool found;
	public int page;
}
