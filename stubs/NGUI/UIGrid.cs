// Small stand-in for the NGUI kit's UIGrid: the cell size of a grid (NGUI's default 200 x 200). It lays
// nothing out: the game places its grids' rows itself from the cell size.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
}
