/*
 * Its members match UnityEngine.Component's transform, gameObject and GetComponent<T>, so a
 * component class satisfies it directly.
 */
using UnityEngine;

namespace Tacticsoft
{
	public interface ITableViewCell
	{
		Transform transform{ get; }
		GameObject gameObject{ get; }

		T GetComponent<T> ();
	}
}
