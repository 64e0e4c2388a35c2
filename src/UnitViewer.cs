/*
 * Spawns many copies of chosen unit or building prefabs in one scene so they can be viewed
 * together. AddUnit or AddBuilding pauses the camera and opens the add view with a prefab list.
 * The view then calls AddUnits or CancelAddUnits, which close it and resume the camera. Each added
 * model is kept in _currenModels, and ShowUnits rebuilds every model's instances from scratch.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Pirates;
using Random = UnityEngine.Random;

public class UnitViewer : MonoBehaviour
{

	[SerializeField] private UnitViewerCamera _unitViewerCamera;
	[SerializeField] private UnitViewerAddView _addView;
	
	[SerializeField] private GameObject _parentPrefab;
	[SerializeField] private GameObject _location;
	[SerializeField] private List<GameObject> _unitPrefabs = new List<GameObject>();
	[SerializeField] private List<GameObject> _buildingPrefabs = new List<GameObject>();

	[SerializeField] private List<UnitViewerContainer> _currentGameObjects = new List<UnitViewerContainer>();
	[SerializeField] private List<UnitViewerAddModel> _currenModels = new List<UnitViewerAddModel>();

	void Awake()
	{
	
	}

	void Start()
	{

	}

	public void AddUnit()
	{
		_unitViewerCamera.Pause();
		_addView.gameObject.SetActive(true);
		_addView.UpdateData(_unitPrefabs);
	}

	public void AddBuilding()
	{
		_unitViewerCamera.Pause();
		_addView.gameObject.SetActive(true);
		_addView.UpdateData(_buildingPrefabs);
	}

	public void SwitchBG()
	{
		if (_location != null)
		{
			_location.SetActive(!_location.activeSelf);
		}
	}

	/// <summary>
	/// Destroys every spawned container and starts a fresh list. Models stay, so ShowUnits can
	/// rebuild them.
	/// </summary>
	public void ClearUnits()
	{ 
		foreach (var curObject in _currentGameObjects)
		{
			DestroyImmediate(curObject.gameObject);
			_currentGameObjects = new List<UnitViewerContainer>();
		}
	}

	public void ShowUnits()
	{
		ClearUnits();
		// Units land at random x and z between -70 and 70 and at y 0, so a Count of 200 scatters
		// 200 containers across a 140 by 140 area. Positions are re-rolled on every rebuild.
		var min = new Vector3(-70, 0, -70);
		var max = new Vector3(70, 0, 70);

		foreach (var model in _currenModels)
		{
			for (var i = 0; i < model.Count; i++)
			{
				var go = Instantiate(_parentPrefab, Vector3.zero, Quaternion.identity);
				if (go != null)
				{
					go.transform.SetParent(transform);
					var container = go.GetComponent<UnitViewerContainer>();
					container.CreateUnit(model.Prefab, new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y), Random.Range(min.z, max.z)));
					_currentGameObjects.Add(container);
				}
			}
		}
	}

	public void StopUnits()
	{
		foreach (var curObject in _currentGameObjects)
		{
			curObject.Stop();
		}
	}

	public void AddUnits(UnitViewerAddModel unitViewerAddModel)
	{
		_addView.gameObject.SetActive(false);
		_currenModels.Add(unitViewerAddModel);
		ShowUnits();
		_unitViewerCamera.Resume();
	}

	public void CancelAddUnits()
	{
		_addView.gameObject.SetActive(false);
		_unitViewerCamera.Resume();
	}

	/// <summary>
	/// Clears both the spawned objects and the remembered models, so the next rebuild starts empty.
	/// </summary>
	public void RemoveAllUnits()
	{
		ClearUnits();
		_currenModels = new List<UnitViewerAddModel>();
	}

}
