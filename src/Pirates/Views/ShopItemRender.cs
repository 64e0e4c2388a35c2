/*
 * MonoBehaviour component that holds only a settable integer Id.
 */
using UnityEngine;

namespace Pirates.Views
{
	public class ShopItemRender: MonoBehaviour
	{
		public int Id{ get; set; }


	}
}
