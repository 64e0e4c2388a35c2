/*
 * Island variant whose AutoLink fills any unset shader references: the renderer of the child
 * Water_plane, that material's _texture texture, VertexWave as the high shader and Unlit/Texture
 * as the low one.
 */
using UnityEngine;

public class LocationQualityIsland : LocationQualityBase
{
	protected override void AutoLink ()
	{
		base.AutoLink ();
		
		if (_renderer == null)
		{
			Transform waterTransform = transform.Find("Water_plane");
			if (waterTransform != null)
			{
				_renderer = waterTransform.GetComponent<Renderer>();
			}
		}
		
		if (_shaderMainTexture == null && _renderer != null)
		{
			_shaderMainTexture = _renderer.material.GetTexture("_texture");
		}
		
		if (_hqShader == null)
		{
			_hqShader = Shader.Find("VertexWave");
		}
		
		if (_lqShader == null)
		{
			_lqShader = Shader.Find("Unlit/Texture");
		}
	}
}
