// Plain stand-in for Colorful's Glitch camera image effect (outside code on no registry): drawing is a renderer's work, so only the component is here.
using UnityEngine;

namespace Colorful
{
    public class Glitch : MonoBehaviour
    {
    }
}
