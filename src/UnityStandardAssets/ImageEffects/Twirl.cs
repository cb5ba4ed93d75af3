/*
 * Applies a twirl distortion to each rendered camera image, passing the inherited material and
 * these settings to ImageEffects.RenderDistortion unchanged.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu ("Image Effects/Displacement/Twirl")]
    public class Twirl : ImageEffectBase {
        
        public Vector2 radius = new Vector2 (0.3f, 0.3f);
        public float angle = 50;
        public Vector2 center = new Vector2 (0.5f, 0.5f);
        
        // Called by camera to apply image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination) {
            // Renders source into destination through the shared distortion routine.
            ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
        }
    }
}
