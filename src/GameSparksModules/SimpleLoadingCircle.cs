/*
 * Spins its RectTransform clockwise by rotateSpeed degrees per second, scaled by Time.deltaTime so
 * the speed does not depend on frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameSparksModules
{
    public class SimpleLoadingCircle : MonoBehaviour
    {
        [SerializeField]
        private float rotateSpeed = 200f;

        RectTransform rectComponent;
        void Start()
        {
            rectComponent = GetComponent<RectTransform>();
        }

        void Update()
        {
            rectComponent.Rotate(0f, 0f, -(rotateSpeed * Time.deltaTime));
        }
    }
}
