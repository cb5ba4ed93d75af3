// A plain stand-in for the Unity engine, written for this game; not Unity's code.
// The two Standard Assets bases that the Twirl and Vortex image effects build on.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ImageEffectBase : MonoBehaviour
    {
        Material made;
        public Shader shader;

        /// <summary>A material of the effect's shader, made on first use.</summary>
        protected Material material
        {
            get
            {
                if (made == null) made = new Material(shader) { hideFlags = HideFlags.HideAndDontSave };
                return made;
            }
        }
    }

    public static class ImageEffects
    {
        /// <summary>Sets the distortion's centre and radius (in screen fractions) and its angle on the
        /// material. Drawing source through it into destination needs a graphics card, which the
        /// stand-in has not, and the loop never calls OnRenderImage.</summary>
        public static void RenderDistortion(Material material, RenderTexture source, RenderTexture destination,
            float angle, Vector2 center, Vector2 radius)
        {
            material.SetVector("_CenterRadius", new Vector4(center.x, center.y, radius.x, radius.y));
            material.SetFloat("_Angle", angle * Mathf.Deg2Rad);
        }
    }
}
