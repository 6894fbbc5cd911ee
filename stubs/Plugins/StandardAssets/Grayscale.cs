// Stand-in for Unity's standard-asset Grayscale image effect: a behaviour to enable and disable;
// there is no screen to turn gray.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Grayscale : MonoBehaviour
    {
    }
}
