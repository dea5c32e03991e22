/*
 * Fits the camera's viewport to a centred 4:3 area once at Start: on screens narrower than 4:3 it
 * adds bars at top and bottom, otherwise at left and right.
 */
using UnityEngine;

public class CameraAspectForcer : MonoBehaviour {
    private void Start() {
        var targetAspect = 4.0f / 3.0f;
        var realtiveAspect = (float) Screen.width / Screen.height / targetAspect;
        var cam = GetComponent<Camera>();
        if (realtiveAspect < 1.0f) {
            var rect = cam.rect;
            rect.width = 1.0f;
            rect.height = realtiveAspect;
            rect.x = 0;
            rect.y = (1.0f - realtiveAspect) / 2.0f;
            cam.rect = rect;
        } else {
            // For 1920x1080 the relative aspect is 1.333, so width becomes 0.75 and x becomes
            // 0.125.
            var scale = 1.0f / realtiveAspect;
            var rect = cam.rect;
            rect.width = scale;
            rect.height = 1.0f;
            rect.x = (1.0f - scale) / 2.0f;
            rect.y = 0;
            cam.rect = rect;
        }
    }
}
