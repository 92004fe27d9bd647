/*
 * Layer numbers for boxes and fire, shifted into physics masks.
 */
using UnityEngine;

public static class LayerManager
{
	public static readonly int BoxLayer = 8;
	public static readonly int OnFireLayer = 9;
}
