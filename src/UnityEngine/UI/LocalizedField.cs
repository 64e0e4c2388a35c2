/*
 * Shows a localized string in a sibling Text component, which is looked up on Awake or on first
 * write if not assigned, and logs a warning when none can be found.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	public abstract class ALocalizedField : MonoBehaviour
	{
		public string Key;
		public abstract string LocalizedValue { set; }
	}

	[ExecuteInEditMode()]
	[RequireComponent(typeof(Text))]
	public class LocalizedField : ALocalizedField
	{
		[SerializeField]
		protected Text _text;

		void Awake()
		{
			if (_text == null) {
				_text = GetComponent<Text> ();
			}
		}

		public override string LocalizedValue
		{
			set 
			{ 
				// Awake may not have run yet when the value is set, so the component is looked up
				// here as well.
				if (_text == null) 
				{
					_text = GetComponent<Text> ();
				}

				if (null ==_text) {
					MVC.Log.Warning (Pirates.Channel.Localization, gameObject, "Not found localization text on " + gameObject);
					return ;
				}
				_text.text = value;
			}
		}
	}
}
