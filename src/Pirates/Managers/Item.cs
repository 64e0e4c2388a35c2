/*
 * Holds an item's identifiers, level, quantity, target and action type, plus optional accelerated
 * or rune details, all as settable properties.
 */
namespace Pirates.Managers {

    using Pirates.Types;
    using global::Types;
    using UnityEngine;

    public class Item {

		/// <summary>
		/// Quantity starts at 1, so an item built without setting it counts as a single piece.
		/// </summary>
		public Item(){
			Quantity = 1;
		}
        public int ID {
            get;
            set;
        }

        public int Level {
            get;
            set;
        }

        public int Quantity {
            get;
            set;
        }

        public int TargetID {
            get;
            set;
        }

        public GameObjectType TargetType {
            get;
            set;
        }

        public ItemActionType ActionType {
            get;
            set;
        }

        public AcceleratedItem AcceleratedItem {
            get;
            set;
        }

        public RuneItem RuneItem {
            get;
            set;
        }

        /// <summary>
        /// Lets code write `if (item)` as a null test. Any non-null Item converts to true, whatever
        /// its properties hold.
        /// </summary>
        public static implicit operator bool( Item item ) {
            return item != null;
        }
    }

}
