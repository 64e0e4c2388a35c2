/*
 * A MonoBehaviour that holds an injected DesignData and an unused loaded flag, with no behaviour.
 */
using Injection;
using Pirates.Records;
using UnityEngine;

public class LocatonLoaderTest : MonoBehaviour
{
  [Inject]
  private DesignData _designData;
  private bool isLoaded;
}
