/*
 * Turns a grid of cell types into a parallel grid of wall placements. Each wall cell's eight
 * neighbours are matched against fixed patterns to pick a prefab family and a quarter-turn
 * rotation. One variation of that family is then drawn by weight and wrapped with its clutter flag
 * and minimap image, while non-wall cells stay null. The returned grid has the map's dimensions
 * and is what clutter placement later reads to find walls and their heights.
 */
using System;
using UnityEngine;

public class CellGenerator : MonoBehaviour {

	// 15 types of dynamically generated cell, plus OuterWall cell,
	// as well as terminating cells (wall types at either end of a
	// hallway)
	public float[] cellProbabilities;

	/// <summary>
	/// Prefab families, one per wall shape; each holds the variations for that shape, and index 0
	/// is also the one used for every outer wall.
	/// </summary>
	public GameObject[] cellNone_None;
	public GameObject[] cellNone_One;
	public GameObject[] cellNone_TwoD;
	public GameObject[] cellNone_TwoA;
	public GameObject[] cellNone_Three;
	public GameObject[] cellNone_All;
	public GameObject[] cellOne_None;
	public GameObject[] cellOne_Right;
	public GameObject[] cellOne_Bottom;
	public GameObject[] cellOne_All;
	public GameObject[] cellTwoD;
	public GameObject[] cellTwoA_All;
	public GameObject[] cellTwoA_None;
	public GameObject[] cellThree;
	public GameObject[] cellFour;

	// Minimap images
	public Texture2D[] cellImages;

	// Iterate through our cell map and find where walls are.
	// We also keep track of outer walls in this method.
	public CellObject[,] GenerateCells(CellType[,] map) {
		// The first dimension is x and the second z, matching the map[x,z] indexing used
		// throughout.
		int width = map.GetLength( 0 );
		int height = map.GetLength( 1 );
		CellObject[,] cellObjects = new CellObject[width,height];

		for (int z=0; z<height; ++z) {
			for (int x=0; x<width; ++x) {
				if (MapUtils.IsWall( map[x,z] )) {
					CellType[] neighbours = MapUtils.MapNeighbours8( x, z, map );

					// Falls back to cellNone_None with no rotation when no pattern below matches.
					GameObject[] chosenPrefabVariations = cellNone_None;

					float ninetyDeg = 0;
					// The pattern groups are separate if statements rather than one else-if chain,
					// so when the neighbours satisfy patterns in more than one group the last
					// matching group wins; reordering the groups changes which prefab a cell gets.
					if(MapUtils.NeighboursEqual(neighbours, new int[] {0, 0, 0, 0, 0, 0, 0, 0}))
					{
						chosenPrefabVariations = cellNone_All;
						ninetyDeg = 0;
					}

					// Within this group each pattern is the previous one shifted two places along
					// the neighbour array, and ninetyDeg records the matching rotation.
					if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 0, 0, 0, 0, 0, -1})) 
					{
						chosenPrefabVariations = cellNone_One;
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, 1, -1, 0, 0, 0, 0})) {
						chosenPrefabVariations = cellNone_One;
						ninetyDeg = 270;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 0, 0, -1, 1, -1, 0, 0})) {
						chosenPrefabVariations = cellNone_One;
						ninetyDeg = 180;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 0, 0, 0, 0, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_One;
						ninetyDeg = 90;
					}

					if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 0, -1, 1, -1, 0, -1})) {
						chosenPrefabVariations = cellNone_TwoA;
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, 1, -1, 0, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_TwoA;
						ninetyDeg = 90;
					}

					if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 1, -1, 0, -1, 0, -1})) {
						chosenPrefabVariations = cellNone_TwoD;
						ninetyDeg = 180;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, 1, -1, 1, -1, 0, -1})) {
						chosenPrefabVariations = cellNone_TwoD;
						ninetyDeg = 90;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, 0, -1, 1, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_TwoD;
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 0, -1, 0, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_TwoD;
						ninetyDeg = 270;
					}

					if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 0, -1, 1, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_Three;
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, 1, -1, 1, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_Three;
						ninetyDeg = 90;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 1, -1, 1, -1, 0, -1})) {
						chosenPrefabVariations = cellNone_Three;
						ninetyDeg = 180;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {1, -1, 1, -1, 0, -1, 1, -1})) {
						chosenPrefabVariations = cellNone_Three;
						ninetyDeg = 270;
					}

					// These single-neighbour shapes then look at two specific neighbours to choose
					// among four variants; for example, with the bottom and left neighbours both
					// equal to 0 the cell gets cellOne_All, with only the bottom at 0 it gets
					// cellOne_Bottom, and with neither it gets cellOne_None.
					if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0})) 
					{
						if (neighbours[MapUtils.N_BOTTOM]==0 && neighbours[MapUtils.N_LEFT]==0) {
							chosenPrefabVariations = cellOne_All;
						} else if (neighbours[MapUtils.N_BOTTOM]==0) {
							chosenPrefabVariations = cellOne_Bottom;
						} else if (neighbours[MapUtils.N_LEFT]==0) {
							chosenPrefabVariations = cellOne_Right;
						} else {
							chosenPrefabVariations = cellOne_None;
						}
						ninetyDeg = 180;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {-1, -1, 0, 1, 0})) {
						if (neighbours[MapUtils.N_TOP]==0 && neighbours[MapUtils.N_LEFT]==0) {
							chosenPrefabVariations = cellOne_All;
						} else if (neighbours[MapUtils.N_TOP]==0) {
							chosenPrefabVariations = cellOne_Right;
						} else if (neighbours[MapUtils.N_LEFT]==0) {
							chosenPrefabVariations = cellOne_Bottom;
						} else {
							chosenPrefabVariations = cellOne_None;
						}
						ninetyDeg = 90;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {-1, -1, -1, -1, 0, 1, 0})) {
						if (neighbours[MapUtils.N_TOP]==0 && neighbours[MapUtils.N_RIGHT]==0) {
							chosenPrefabVariations = cellOne_All;
						} else if (neighbours[MapUtils.N_TOP]==0) {
							chosenPrefabVariations = cellOne_Bottom;
						} else if (neighbours[MapUtils.N_RIGHT]==0) {
							chosenPrefabVariations = cellOne_Right;
						} else {
							chosenPrefabVariations = cellOne_None;
						}
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, -1, -1, -1, -1, 0, 1})) {
						if (neighbours[MapUtils.N_BOTTOM]==0 && neighbours[MapUtils.N_RIGHT]==0) {
							chosenPrefabVariations = cellOne_All;
						} else if (neighbours[MapUtils.N_RIGHT]==0) {
							chosenPrefabVariations = cellOne_Bottom;
						} else if (neighbours[MapUtils.N_BOTTOM]==0) {
							chosenPrefabVariations = cellOne_Right;
						} else {
							chosenPrefabVariations = cellOne_None;
						}
						ninetyDeg = 270;
					}

					if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, 0, 0, 1, 0, 0})) {
						chosenPrefabVariations = cellTwoD;
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 0, 0, 1, 0, 0, 0, 1})) {
						chosenPrefabVariations = cellTwoD;
						ninetyDeg = 90;
					}

					// The first branch tests only the left neighbour for 0, while the other three
					// compare two neighbours with each other, so the All variant there means the
					// two are equal, whatever their value.
					if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, 1, 0})) {
						if (neighbours[MapUtils.N_LEFT]==0) {
							chosenPrefabVariations = cellTwoA_All;
						} else {
							chosenPrefabVariations = cellTwoA_None;
						}
						ninetyDeg = 180;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {-1, -1, 0, 1, 0, 1, 0})) {
						if (neighbours[MapUtils.N_LEFT]==neighbours[MapUtils.N_TOP]) {
							chosenPrefabVariations = cellTwoA_All;
						} else {
							chosenPrefabVariations = cellTwoA_None;
						}
						ninetyDeg = 90;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, -1, -1, -1, 0, 1, 0, 1})) {
						if (neighbours[MapUtils.N_LEFT]==neighbours[MapUtils.N_RIGHT]) {
							chosenPrefabVariations = cellTwoA_All;
						} else {
							chosenPrefabVariations = cellTwoA_None;
						}
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, -1, -1, -1, 0, 1})) {
						if (neighbours[MapUtils.N_LEFT]==neighbours[MapUtils.N_BOTTOM]) {
							chosenPrefabVariations = cellTwoA_All;
						} else {
							chosenPrefabVariations = cellTwoA_None;
						}
						ninetyDeg = 270;
					}

					if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, 1, 0, 1, 0, 0})) {
						chosenPrefabVariations = cellThree;
						ninetyDeg = 180;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 0, 0, 1, 0, 1, 0, 1})) {
						chosenPrefabVariations = cellThree;
						ninetyDeg = 90;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, 0, 0, 1, 0, 1})) {
						chosenPrefabVariations = cellThree;
						ninetyDeg = 0;
					} else if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, 1, 0, 0, 0, 1})) {
						chosenPrefabVariations = cellThree;
						ninetyDeg = 270;
					}

					if (MapUtils.NeighboursEqual( neighbours, new int[] {0, 1, 0, 1, 0, 1, 0, 1})) {
						chosenPrefabVariations = cellFour;
						ninetyDeg = 0;
					}

					GameObject chosenPrefab;
					// Outer walls always take variation 0, so only inner walls vary.
					if (map[x,z] == CellType.OuterWall) {
						chosenPrefab = chosenPrefabVariations[0];
					} else {
						// Randomly select the prefab index based on the
						// array of probabilities in cellProbabilities.
						int index = 0;
						// Walks the cumulative weights: for example with weights {0.7, 0.2, 0.1}
						// and a random value of 0.85, the value is 0.15 after the first
						// subtraction, so index moves to 1, then drops to -0.05 and the loop stops
						// on variation 1.
						float probabilityValue =  UnityEngine.Random.value - cellProbabilities[0];
						while (probabilityValue > 0.0f) {
							index++;
							probabilityValue -= cellProbabilities[index];
						}
						chosenPrefab = chosenPrefabVariations[index];
					}

					// The chosen prefab must carry a CellProperties component, whose allowClutter
					// flag the CellObject keeps.
					CellProperties properties = chosenPrefab.GetComponent<CellProperties>();

					// The minimap image is found by comparing array references, so the fifteen
					// families map to indices 0 to 14 and cellImages must hold at least fifteen
					// textures in that order.
					int imageType = 0;
					if (chosenPrefabVariations == cellNone_None) { imageType = 0; }
					else if (chosenPrefabVariations == cellNone_One) { imageType = 1; }
					else if (chosenPrefabVariations == cellNone_TwoD) { imageType = 2; }
					else if (chosenPrefabVariations == cellNone_TwoA) { imageType = 3; }
					else if (chosenPrefabVariations == cellNone_Three) { imageType = 4; }
					else if (chosenPrefabVariations == cellNone_All) { imageType = 5; }
					else if (chosenPrefabVariations == cellOne_None) { imageType = 6; }
					else if (chosenPrefabVariations == cellOne_Right) { imageType = 7; }
					else if (chosenPrefabVariations == cellOne_Bottom) { imageType = 8; }
					else if (chosenPrefabVariations == cellOne_All) { imageType = 9; }
					else if (chosenPrefabVariations == cellTwoD) { imageType = 10; }
					else if (chosenPrefabVariations == cellTwoA_All) { imageType = 11;}
					else if (chosenPrefabVariations == cellTwoA_None) { imageType = 12; }
					else if (chosenPrefabVariations == cellThree) { imageType = 13; }
					else if (chosenPrefabVariations == cellFour) { imageType = 14; }

					// The rotation is a turn of ninetyDeg about the vertical axis only.
					cellObjects[x,z] = new CellObject( 
						chosenPrefab, 
						Quaternion.Euler( 0, ninetyDeg, 0 ),
						properties.allowClutter,
						map[x,z],
						cellImages[imageType]);
				} else {
					// Null marks an open cell; clutter placement accepts null cells as places
					// clutter may go.
					cellObjects[x,z] = null;
				}
			}
		}

		return cellObjects;
	}

}
