/*
 * An empty class with no fields, properties or methods.
 */
using UnityEngine;

namespace Pirates.UI.Entity
{
    public class InventoryOfComponentsEntity
    {
    }
}
