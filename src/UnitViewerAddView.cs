/*
 * Lets the user pick a prefab from a dropdown and a copy count, then hands both to UnitViewer as a
 * UnitViewerAddModel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UnitViewerAddView : MonoBehaviour
{

	[SerializeField] private UnitViewer _controller;
	[SerializeField] private Dropdown _dropdown;
	
	[SerializeField] private Text _unitCountText;
	[SerializeField] private Text _unitCountTextP;

	[SerializeField] private GameObject _unitPrefab;
	[SerializeField] private Dictionary<int, GameObject> _models;
	[SerializeField] private int _unitCount = 200;

	void Start()
	{
		_dropdown.options.Clear();

		if (_unitCountText != null)
		{
			_unitCountText.text = _unitCount.ToString();
		}

		if (_unitCountTextP != null)
		{
			_unitCountTextP.text = _unitCount.ToString();
		}
	}

	/// <summary>
	/// Keys run 0, 1, 2 in list order, matching the dropdown option indexes that SelectPrefab
	/// receives. The first prefab is preselected, and an empty list leaves no prefab, so
	/// AddComplete does nothing.
	/// </summary>
	public void UpdateData(List<GameObject> prefabsToTest)
	{
		_unitPrefab = null;
		_dropdown.options.Clear();
		_models = new Dictionary<int, GameObject>();
		foreach (var prefab in prefabsToTest)
		{
			_models.Add(_models.Keys.Count, prefab);
			_dropdown.options.Add(new Dropdown.OptionData(prefab.name));
		}

		_models.TryGetValue(0, out _unitPrefab);
		_dropdown.value = 0;
		_dropdown.captionText = _dropdown.captionText;

	}

	/// <summary>
	/// Text that does not parse as an integer sets the count to 0.
	/// </summary>
	public void SetUnitCount( string value )
	{
		int.TryParse(value, out _unitCount);
		if (_unitCountText != null)
		{
			_unitCountText.text = _unitCount.ToString();
		}

		if (_unitCountTextP != null)
		{
			_unitCountTextP.text = _unitCount.ToString();
		}
	}

	/// <summary>
	/// Needs UpdateData to have run first, since that creates _models.
	/// </summary>
	public void SelectPrefab(int value)
	{
		if (_models.ContainsKey(value))
		{
			_models.TryGetValue(value, out _unitPrefab);
		}
		
	}

	public void AddComplete()
	{
		if (_unitPrefab != null)
		{
			_controller.AddUnits(new UnitViewerAddModel
			{
				Count = _unitCount,
				Prefab = _unitPrefab
			});
		}
	}

	public void Cancel()
	{
		_controller.CancelAddUnits();
	}

}
