/*
 * Applies a vortex distortion to each rendered camera image, passing the inherited material and
 * these settings to ImageEffects.RenderDistortion unchanged.
 */
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [ExecuteInEditMode]
    [AddComponentMenu ("Image Effects/Displacement/Vortex")]
    public class Vortex : ImageEffectBase {
        
        public Vector2 radius = new Vector2 (0.4f, 0.4f);
        public float angle = 50;
        public Vector2 center = new Vector2 (0.5f, 0.5f);
        
        // Called by camera to apply image effect
        void OnRenderImage (RenderTexture source, RenderTexture destination) {
            // Shares the distortion routine with Twirl; only the effect's defaults differ.
            ImageEffects.RenderDistortion (material, source, destination, angle, center, radius);
        }
    }
}
