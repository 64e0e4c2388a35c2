/*
 * Pairs a prefab with how many copies UnitViewer spawns of it.
 */
using UnityEngine;

public class UnitViewerAddModel
{
	public GameObject Prefab;
	public int Count;

}
