/*
 * Sets one public property or field on a chosen component to either a phone value or a tablet
 * value, choosing by physical screen size, and it also runs in edit mode. Awake looks up the
 * member by name through reflection and prefers a property over a field. Validate then boxes
 * whichever pair of typed inspector fields matches type into phoneValue and tabletValue, and
 * writes one of the two onto the component. Validate runs from Awake, from OnEnable, whenever
 * propertyName is set, and in every Update while update is true.
 */
using System;
using System.Reflection;
using UnityEngine;
namespace Utilities
{
    [ExecuteInEditMode]
    public class UIDeviceBehaviour : MonoBehaviour
    {

        /// <summary>
        /// Selects which pair of typed fields Validate reads; it must match the member's type, or
        /// reflection's SetValue throws.
        /// </summary>
        public enum VType
        {
            Int,
            Float,
            Double,
            String,
            Vector,
            Bool,
            Enum,
            Object,
            Rect,
            Color,
            Bounds
        }

        [SerializeField]
        private string _propertyName;

        /// <summary>
        /// This is compared with the longer screen side in inches, not with the diagonal.
        /// </summary>
        public float tabletScreenMinimumInches = 6f;

        public Component component;

        public VType type;
        public int intPhone;
        public int intTab;
        public float floatPhone;
        public float floatTab;
        public bool boolPhone;
        public bool boolTab;
        public Color colorPhone;
        public Color colorTab;
        /// <summary>
        /// The Vector pair stores up to four components, and Validate narrows them to Vector2 or
        /// Vector3 when the member has that type.
        /// </summary>
        public Vector4 vecPhone;
        public Vector4 vecTab;
        public UnityEngine.Object objPhone;
        public UnityEngine.Object objTab;
        public string strPhone;
        public string strTab;
        public double dbPhone;
        public double dbTab;
        public Rect recPhone;
        public Rect recTab;
        public Enum enumPhone;
        public Enum enumTab;
        public Bounds boundPhone;
        public Bounds boundTab;

        /// <summary>
        /// While true, Update reapplies the value every frame, for example to follow screen
        /// changes.
        /// </summary>
        public bool update;

        /// <summary>
        /// These boxed values are refreshed by Validate from the typed field pair chosen by type.
        /// </summary>
        public object tabletValue;
        public object phoneValue;

        private PropertyInfo _propertyInfo;
        private FieldInfo _fieldInfo;

        public bool IsTablet
        {
            get
            {
                // For example, a 1080x1920 screen at 400 dpi gives 1920/400 = 4.8 inches, which is
                // below the default 6, so it counts as a phone. If Screen.dpi reports 0, the float
                // division gives infinity and the device counts as a tablet.
                return Mathf.Max(Screen.width, Screen.height) / Screen.dpi >= tabletScreenMinimumInches;
            }
        }

        public string propertyName
        {
            get
            {
                return _propertyName;
            }
            set
            {
                _propertyName = value;
                // Setting the name looks up the member again and reapplies the value. If component
                // is null or the name is empty, the earlier reflection info is kept.
                Awake();
            }
        }

        void Validate()
        {
            switch(type)
            {
                case VType.Bool:
                    phoneValue = boolPhone;
                    tabletValue = boolTab;
                    break;
                case VType.Color:
                    phoneValue = colorPhone;
                    tabletValue = colorTab;
                    break;
                case VType.Double:
                    phoneValue = dbPhone;
                    tabletValue = dbTab;
                    break;
                case VType.Enum:
                    phoneValue = enumPhone;
                    tabletValue = enumTab;
                    break;
                case VType.Float:
                    phoneValue = floatPhone;
                    tabletValue = floatTab;
                    break;
                case VType.Int:
                    phoneValue = intPhone;
                    tabletValue = intTab;
                    break;
                case VType.Object:
                    phoneValue = objPhone;
                    tabletValue = objTab;
                    break;
                case VType.Rect:
                    phoneValue = recPhone;
                    tabletValue = recTab;
                    break;
                case VType.String:
                    phoneValue = strPhone;
                    tabletValue = strTab;
                    break;
                case VType.Vector:
                    // The target type comes from whichever member was resolved; if neither was
                    // resolved, the value stays a Vector4.
                    Type vecType = _propertyInfo != null ? _propertyInfo.PropertyType : (_fieldInfo != null ? _fieldInfo.FieldType : null);
                    // The explicit casts drop trailing components, so (1,2,3,4) becomes (1,2) for
                    // a Vector2 member.
                    phoneValue = vecType == typeof(Vector2) ? (object)(Vector2)vecPhone : vecType == typeof(Vector3) ? (object)(Vector3)vecPhone : vecPhone;
                    tabletValue = vecType == typeof(Vector2) ? (object)(Vector2)vecTab : vecType == typeof(Vector3) ? (object)(Vector3)vecTab : vecTab;
                    break;
                case VType.Bounds:
                    phoneValue = boundPhone;
                    tabletValue = boundTab;
                    break;
            }

            // A property wins over a field. If neither was resolved, nothing is written, although
            // the boxed values are still refreshed.
            if(_propertyInfo != null)
            {
                if(IsTablet)
                {
                    _propertyInfo.SetValue(component,tabletValue,null);
                }
                else
                {
                    _propertyInfo.SetValue(component,phoneValue,null);
                }
            }
            else if(_fieldInfo != null)
            {
                if(IsTablet)
                {
                    _fieldInfo.SetValue(component,tabletValue);
                }
                else
                {
                    _fieldInfo.SetValue(component,phoneValue);
                }
            }
           
        }

        void OnEnable()
        {
            // Each enable chooses phone or tablet again from the current screen.
            Validate ();
        }

        void Update()
        {
            if (update)
            {
                Validate ();
            }
        }

        void Awake()
        {
            // Without a component or a name, nothing is looked up and Validate is not called from
            // here.
            if (component != null && !string.IsNullOrEmpty (propertyName)) 
            {
                Type type = component.GetType ();
                // Only public instance members of the component's runtime type are searched.
                _propertyInfo = type.GetProperty (propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.SetProperty);
                if(_propertyInfo == null)
                {
                    // A field is looked up only when no matching property exists.
                    _fieldInfo = type.GetField (propertyName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField);
                }
                Validate ();
            }
            
        }
    }
}
