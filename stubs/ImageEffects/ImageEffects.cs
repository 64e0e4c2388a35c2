// Stand-in for Unity's Standard Assets image effects: there is no renderer here, so an effect keeps its enabled
// state and draws nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class PostEffectsBase : MonoBehaviour
	{
	}

	public class ScreenOverlay : PostEffectsBase
	{
		public void OnRenderImage(RenderTexture source, RenderTexture destination)
		{
		}
	}
}
