using Fabric.Internal;
using UnityEngine;

#if UNITY_IOS || UNITY_TVOS
#endif

namespace Fabric.Internal
{
  public class FabricInit : MonoBehaviour
  {

  }
}
