using UnityEngine;

public class WallClutterProperties : ClutterProperties
{
	// Whether or not we wish for an object to bridge any space
	// between nearby walls.
	// This is the convoluted format:
	//          [x]  N   S 
	//     [x]  1    2   2
	public int[] gapBridge;

	// Whether we'd like to place higher up. Some safety constraints
	// are in place because there's hardly any checks for now with adjacent
	// walls while placing...
	public float minimumY = 2.5f;
	public float maximumY = 2.5f;
}
