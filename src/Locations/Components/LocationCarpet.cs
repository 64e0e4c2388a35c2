/*
 * Shows a floor tile (the carpet) under a location building and changes its material as the
 * building is dragged, turned, unselected or given a new view. Initialize subscribes to the drag,
 * wall-turn, unselect and view-update events, and Dispose removes the same handlers. UpdateView
 * takes a carpet object for the building's size from the carpet model, parents it and places it,
 * and RemoveSizeView hands it back. _normalMaterial holds the look to restore: UpdateCarpet and
 * SetDragView record it, and UnSetDragView and RemoveSizeView put it back. When the configuration
 * allows it, Landscape buildings also get an extra quad, _viewSize, which is shown while another
 * building is dragged.
 */
using System;
using System.Linq;
using Common.Utilities;
using Constants;
using Locations.Components;
using Locations.Managers;
using Pirates;
using UnityEngine;
using Utilities.ExtensionsMethods;
using Logger = Common.Utilities.Logger;
namespace Locations.Components
{
	public class LocationCarpet : LocationBuildingComponent
	{
		/// <summary>
		/// Multiplies the carpet scale in SetCarpetPosition; at 1 the carpet covers the building
		/// footprint exactly.
		/// </summary>
		private const float threshold = 1f;
		
		
		[Injection.Inject]
		private LocationCarpetModel _locationCarpetModel;
		[Injection.Inject]
		private CoordinateConverter _converter;
		[Injection.Inject]
		private LocationDragManager _dragManager;
		[Injection.Inject]
		private LocationWallManager _locationWallManager;
		[Injection.Inject]
		private GameConfiguration _configuration;
		[Injection.Inject]
		private LocationSelectManager _locationSelectManager;
		
		/// <summary>
		/// Optional quad made by AddFakeCarpet for Landscape buildings; it is destroyed rather than
		/// returned to the carpet model.
		/// </summary>
		private GameObject _viewSize;
		
		/// <summary>
		/// Carpet object taken from the carpet model, or null when none is held; RemoveSizeView
		/// must hand it back through Release.
		/// </summary>
		private GameObject _carpet;
		
		/// <summary>
		/// Size the current carpet was fetched for; UpdateView skips its work while this still
		/// matches, and Dispose sets it to Size.Zero so the next UpdateView fetches again.
		/// </summary>
		private Size _size;
		
		private Renderer _renderer;
		
		private Material _normalMaterial;
		
		/// <summary>
		/// Footprint scale worked out in SetCarpetPosition and put back each time the drag view is
		/// set or unset.
		/// </summary>
		private Vector3 _normalScale;
		/// <summary>
		/// Cached by SetDragView and read by HandleDRAG; a null value counts as available.
		/// </summary>
		private GeodataComponent geodataComponent;

		public LocationCarpet()
			: base()
		{
		}
		
		protected override void Initialize()
		{
			// LocationObject.Dispose skips DestroyImmediate for components with this flag, so this
			// component stays on the object and GetOrAddComponent can initialize it again.
			DontDestroy = true;
			if (_dragManager!=null)
			{
				_dragManager.START_DRAG += HandleSTART_DRAG;
				_dragManager.DRAG += HandleDRAG;
				_dragManager.STOP_DRAG += HandleSTOP_DRAG;
			}
			if (_locationWallManager!=null)
			{
				_locationWallManager.TURN_WALL_ROW += HandleTURN_WALL_ROW;
			}
			if (_locationSelectManager)
			{
				_locationSelectManager.UNSELECT += HandleUNSELECT;
			}
			if (LocationBuilding)
			{
				LocationBuilding.VIEW_UPDATED += HandleVIEW_UPDATED;
				// Applies the current view's carpet material straight away; UpdateCarpet returns
				// without effect while no carpet is held.
				UpdateCarpet(LocationBuilding.LocationObjecView);
			}
		}
		
		public override void Dispose()
		{
			// Resets the material, returns the carpet to the model and clears _size, so that a
			// later UpdateView starts from scratch.
			SetDefaultCarpet();
			RemoveSizeView();
			_size = Size.Zero;
			SetLayer(0);
			if (_dragManager!=null)
			{
				_dragManager.START_DRAG -= HandleSTART_DRAG;
				_dragManager.DRAG -= HandleDRAG;
				_dragManager.STOP_DRAG -= HandleSTOP_DRAG;
			}
			if (_locationWallManager!=null)
			{
				_locationWallManager.TURN_WALL_ROW -= HandleTURN_WALL_ROW;
			}
			if (_locationSelectManager)
			{
				_locationSelectManager.UNSELECT -= HandleUNSELECT;
			}
			if (LocationBuilding)
			{
				LocationBuilding.VIEW_UPDATED -= HandleVIEW_UPDATED;
			}
			_renderer = null;
		}
		
		/// <summary>
		/// For each dragged entry, this building gets the drag tint; if another building is dragged
		/// and this one is Landscape, its quad is shown instead. A missing quad ends the whole
		/// loop.
		/// </summary>
		private void HandleSTART_DRAG(DragBuilding[] obj)
		{
			if (obj ==null)
			{
				return;
			}
			foreach(DragBuilding i in obj)
			{
				if (i.building == LocationBuilding)
				{
					SetDragView();
				}
				else if (LocationBuilding !=null && LocationBuilding.Type == global::Pirates.Types.BuildingType.Landscape)
				{
					if (!_viewSize)
					{
						return;
					}
					_viewSize.SetActive(true);
				}
			}
		}
		
		/// <summary>
		/// Wraps this building in a one-entry drag array and runs the start and drag handlers, so
		/// turning a wall row shows the same available or failed tint as a drag.
		/// </summary>
		private void HandleTURN_WALL_ROW(LocationBuilding[] obj)
		{
			if (obj ==null || obj.Length==0)
			{
				return;
			}
		
			DragBuilding[] _tempDatas = new DragBuilding[1];
			for(int j=0; j<obj.Length;j++)
			{
				if (obj[j]==null)
				{
					continue;
				}
				if (obj[j] == LocationBuilding)
				{
					_tempDatas[0].building =  obj[j];
					HandleSTART_DRAG(_tempDatas);
					HandleDRAG(_tempDatas);
		
					// Only this building's entry is needed, so the search ends at the first match.
					break;
				}
			}
		}
		
		/// <summary>
		/// Uses the normal material when there is no geodata component or it reports Available, and
		/// the fail material otherwise. The texture scale of width by height tiles the texture once
		/// per cell; for example, a 2×3 building repeats it 2 times across and 3 times down. The
		/// apply button follows the same choice.
		/// </summary>
		private void HandleDRAG(DragBuilding[] obj)
		{
			if (obj ==null ||  _carpet==null)
			{
				return;
			}
			foreach(DragBuilding i in obj)
			{
				if (i.building == LocationBuilding)
				{
					if (geodataComponent == null || geodataComponent.Available)
					{
							if (_renderer)
							{
								_renderer.material = _locationCarpetModel.DragBuildingNormal;
								_renderer.gameObject.SetActive(true);

								_renderer.material.mainTextureScale = new Vector2(LocationBuilding.Size.width, LocationBuilding.Size.height);
								if (i.building.UIController)
								{
									Logger.LogError("not implemented");
									i.building.UIController.EnableApplyButton(true);
								}
								// Skips the fail branch for this entry.
								continue;
							}
					}
					// Reached when the geodata is unavailable, or when there is no renderer, in
					// which case nothing changes.
					if (_renderer)
					{
						var _tempMat = _locationCarpetModel.DragBuildingFail;
						_renderer.material = _tempMat;
						_renderer.material.mainTextureScale = new Vector2(LocationBuilding.Size.width, LocationBuilding.Size.height);
						if (i.building.UIController)
						{
							Logger.LogError("not implemented");
							i.building.UIController.EnableApplyButton(false);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// When this building's drag ends, its normal look is restored and its apply button is
		/// enabled again. When another building's drag ends, a Landscape building hides its quad.
		/// </summary>
		private void HandleSTOP_DRAG(DragBuilding[] obj)
		{
			if (obj ==null)
			{
				return;
			}
			foreach(DragBuilding i in obj)
			{
				if (i.building == LocationBuilding)
				{
					UnSetDragView();
					if (i.building.UIController)
					{
						Logger.LogError("not implemented");
						i.building.UIController.EnableApplyButton(true);
					}
				}
				else if (LocationBuilding !=null && LocationBuilding.Type == global::Pirates.Types.BuildingType.Landscape)
				{
					if (!_viewSize)
					{
						return;
					}
					_viewSize.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Restores the normal look when this building is the unselected target or appears in the
		/// unselected collection.
		/// </summary>
		private void HandleUNSELECT(LocationBuilding target, LocationBuilding[] collection, Location location)
		{
			if(LocationBuilding == target )
			{
	
				UnSetDragView();
			}
			if (collection == null)
			{
				return;
			}
			if (collection.Where(i=>i == LocationBuilding) !=null &&  collection.Where(i=>i == LocationBuilding).Count() > 0)
			{
				UnSetDragView();
			}
		}
		
		private void HandleVIEW_UPDATED(LocationObject obj)
		{
			UpdateCarpet(obj.LocationObjecView);
		}
		
		/// <summary>
		/// Destroys the quad, restores _normalMaterial on the carpet and then returns the carpet to
		/// the model.
		/// </summary>
		public void RemoveSizeView()
		{
			RemoveFakeSize();
			if (_carpet==null)
			{
				return;
			}
			if (!_renderer)
			{
				_renderer = _carpet.GetComponent<Renderer>();
			}
			if (_renderer && _renderer.material!=_normalMaterial)
			{
				_renderer.material = _normalMaterial;
			}
			_locationCarpetModel.Release(_carpet);
			_carpet = null;
		}
		
		private void RemoveFakeSize()
		{
			if (_viewSize)
			{
				_viewSize.SetActive(false);
				UnityEngine.Object.Destroy(_viewSize);
				_viewSize = null;
			}
		}
		
		private void AddFakeCarpet()
		{
			if (_configuration.FakeCarpet)
			{
				// CreatePrimitive gives the quad a collider; removing it keeps the quad out of
				// physics and raycast hits.
				_viewSize = GameObject.CreatePrimitive(PrimitiveType.Quad);
				var collider = _viewSize.GetComponent<Collider>();
				if (collider != null)
				{
					UnityEngine.Object.Destroy(collider);
				}
				gameObject.AddChild(_viewSize, true);
				var mat = Resources.Load<Material>("BuildSelect");
				if (mat != null)
				{
					var renderer = _viewSize.GetComponent<Renderer>();
					// Sorting order -1 draws the quad below the carpet, which UpdateView sets to
					// 100.
					renderer.sortingOrder = -1; 
					renderer.material = mat;
					renderer.material.color = mat.color.GetRandom();
				}
				SetCarpetPosition(_viewSize.transform);
			}
		}
		
		/// <summary>
		/// Scales the carpet to width×CellSize by height×CellSize and moves it back by half the
		/// diagonal of a square of side width×CellSize. For example, width 2 and cell size 1 give
		/// sqrt(8) ≈ 2.83, so space ≈ 1.41 and the position is (0, 0.17, -1.41). Only the width
		/// feeds this offset.
		/// </summary>
		private void SetCarpetPosition(Transform carpet)
		{
			if (carpet == null)
			{
				Logger.LogWarningFormat("{0} is null.", "carpet");
				return;
			}
			_normalScale = new Vector3(LocationBuilding.Size.width * _converter.CellSize * threshold, LocationBuilding.Size.height * _converter.CellSize * threshold, 1);
			carpet.localScale = _normalScale;
			float squareOfHalfedObject = Mathf.Pow(LocationBuilding.Size.width * _converter.CellSize, 2) * 2f;
			float halfedObject = Mathf.Sqrt(squareOfHalfedObject);
			float space = halfedObject / 2f;
			carpet.localPosition = new Vector3(0, 0.17f, -space);
			// Quads from CreatePrimitive are named "Quad"; rotating them 90° about X lays them
			// flat, with the converter's rotation added about Y.
			if (carpet.gameObject.name.Contains("Quad"))
			{
				carpet.localRotation = Quaternion.Euler(new Vector3(90, _converter.Rotation, 0));
			}
		}
		
		/// <summary>
		/// Non-Decoration buildings narrower than 3 cells keep their carpet hidden outside a drag.
		/// The material and scale are then put back as they were before SetDragView.
		/// </summary>
		public void UnSetDragView()
		{
			if (LocationBuilding !=null && LocationBuilding.Type != global::Pirates.Types.BuildingType.Decoration)
			{
				if ((LocationBuilding.Size.width < 3 && _carpet !=null))
				{
					_carpet.SetActive(false);
				}
			}
			if (!_carpet)
			{
				return;
			}
			if (!_renderer)
			{
				_renderer = _carpet.GetComponent<Renderer>();
			}
			if (!_renderer)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "renderer is null");
				return;
			}
			_renderer.material = _normalMaterial;
			_carpet.transform.localScale = _normalScale;
		}
		
		/// <summary>
		/// Shows the carpet for small buildings that are not new and records the current material
		/// as the one to restore. It then tints the carpet from the geodata component when the
		/// building has one.
		/// </summary>
		public void SetDragView()
		{
			if (LocationBuilding !=null && !LocationBuilding.IsBuildingNew)
			{
				if ((LocationBuilding.Size.width < 3 && _carpet !=null))
				{
					_carpet.SetActive(true);
				}
			}
			if (!_carpet)
			{
				return;
			}
			if (!_renderer)
			{
				// _carpet is set here, because the check above returns when there is no carpet.
				_renderer = _carpet.GetComponent<Renderer>();
			}
			if (!_renderer)
			{
				Logger.LogFormat("<color=olive><size=15><b>{0}</b></size></color>", "renderer is null");
				return;
			}
			_normalMaterial = _renderer.material;
			_carpet.transform.localScale = _normalScale;
			geodataComponent = LocationBuilding.GetComponent<GeodataComponent>();
			if (_locationCarpetModel!=null && geodataComponent)
			{
				var _tempMat = geodataComponent.Available ? _locationCarpetModel.DragBuildingNormal : _locationCarpetModel.DragBuildingFail;
				if (_tempMat == null)
				{
					Logger.LogWarningFormat("{0} is null.", "_tempMat");
					return;
				}
				_renderer.material = _tempMat;
				_renderer.material.mainTextureScale = new Vector2(LocationBuilding.Size.width, LocationBuilding.Size.height);
			}
		}
		
		/// <summary>
		/// The view's own carpet material wins over the model default, and the chosen material
		/// becomes the one to restore after a drag.
		/// </summary>
		public void UpdateCarpet(LocationObjectView view)
		{
			if (!view || !_carpet)
			{
				return;
			}
			_renderer = _carpet.GetComponent<Renderer>();
			if (!_renderer)
			{
				return;
			}
			_renderer.material = view.CarpetMaterial ? view.CarpetMaterial : _locationCarpetModel.DefaultMaterial;
			_normalMaterial = _renderer.material;
		}
		
		public void SetDefaultCarpet()
		{		
			if (_carpet)
			{
				_renderer = _carpet.GetComponent<Renderer>();
			}
			if (_renderer && _locationCarpetModel && _locationCarpetModel.DefaultMaterial)
			{
				_renderer.material = _locationCarpetModel.DefaultMaterial;
			}
		}
		
		/// <summary>
		/// Swaps the carpet only when the size has changed or no carpet is held. For example, going
		/// from 2×2 to 3×3 releases the old carpet and fetches one for 3×3.
		/// </summary>
		public void UpdateView()
		{
			if (!LocationBuilding)
			{
				return;
			}
			Size size = LocationBuilding.Size;
			if (size == _size && _carpet)
			{
				return;
			}
			RemoveSizeView();
			_size = size;
			_carpet = _locationCarpetModel.Get(size);
			if (_carpet == null)
			{
				return;
			}
			if (LocationBuilding && LocationBuilding.Type == global::Pirates.Types.BuildingType.Landscape)
			{
				AddFakeCarpet();
				if (_viewSize)
				{
					_viewSize.SetActive(false);
				}
			}
			if (!_renderer && _carpet)
			{
				_renderer = _carpet.GetComponent<Renderer>();
			}
			if (_renderer)
			{
				 _renderer.sortingOrder = 100;

				if (LocationBuilding.LocationObjecView)
				{
					UpdateCarpet(LocationBuilding.LocationObjecView);
				}
			}
			gameObject.AddChild(_carpet, true);
			SetCarpetPosition(_carpet.transform);
			// Uses the same rule as UnSetDragView: a non-Decoration building narrower than 3 cells
			// starts with a hidden carpet, so width 2 is hidden, width 3 is shown, and decorations
			// are always shown.
			_carpet.SetActive(!(LocationBuilding != null && LocationBuilding.Type != global::Pirates.Types.BuildingType.Decoration && LocationBuilding.Size.width < 3 && _carpet !=null));
		}
		
		/// <summary>
		/// Sets the layer only on the carpet's root object, not its children, and does nothing when
		/// no carpet is held.
		/// </summary>
		public void SetLayer(int layer)
		{
			if (_carpet == null)
			{
				return;
			}
			_carpet.layer = layer;
		}
	}
}
