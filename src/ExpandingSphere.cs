/*
 * Animates a chain of growing spheres. Sphere 0 starts at minScale, and each active sphere grows
 * by rate per second while its tint moves from minColor toward maxColor. Passing scaleIncrement
 * starts the next idle sphere. Nothing moves until Simulate is set to true. At maxScale a sphere
 * restarts when repeating is on; otherwise it hides and goes idle.
 */
using UnityEngine;

public class ExpandingSphere : MonoBehaviour {
    public float minScale;
    public float maxScale;
    public float rate;
    public float scaleIncrement; //next sphere should start at this scale
    public GameObject[] spheres; //should be sorted in order of scale increase time
    //each sphere's materials should be set to tintable fade
    public Color minColor;
    public Color maxColor;
    public bool repeating;
    private float[] scales; //values of -1 indicate not in use
    private Material[] materials;
    private bool simulate;

    public bool Simulate {
        get { return simulate; }
        set { simulate = value; }
    }

    public float Radius {
        get {
            float max = scales[0];
            for(int i = 1; i < scales.Length; i++) {
                if(scales[i] > max) max = scales[i];   
            }
            // Half the largest scale among the spheres. Idle entries hold -1, so with none active
            // the result is -0.5.
            return max / 2f;
        }
    }

    private void Awake() {
        scales = new float[spheres.Length];
        materials = new Material[spheres.Length];
        for (int i = 0; i < spheres.Length; i++) {
            scales[i] = -1;
            materials[i] = spheres[i].GetComponent<Renderer>().material;
        }
        scales[0] = minScale;
        if(scaleIncrement < 0) {
            // A negative scaleIncrement is replaced by an even spacing. With minScale 1, maxScale
            // 5 and 4 spheres, (5 - 1) / 4 + 1 = 2, so each next sphere starts once the previous
            // one reaches 2.
            scaleIncrement = (maxScale - minScale) / spheres.Length + minScale;
        }
        simulate = false;
    }

    void Update () {
        if (!simulate) return;
        for(int i = 0; i < spheres.Length; i++) {
            // Only positive scales run, so a minScale of 0 or less leaves a started sphere idle.
            if(scales[i] > 0) {
                //update spheres
                spheres[i].transform.localScale = new Vector3(scales[i], scales[i], scales[i]);
                spheres[i].gameObject.SetActive(true);
                scales[i] += rate * Time.deltaTime;

                //update colors
                float colorScalar = (scales[i] - minScale) / (maxScale - minScale);
                Color newColor = Color.Lerp(minColor, maxColor, colorScalar);
                materials[i].SetColor("_TintColor", newColor);

                //increment scales
                if (scales[i] >= scaleIncrement && i + 1 < spheres.Length && scales[i + 1] < 0) {
                    scales[i + 1] = minScale;
                }
                if (scales[i] >= maxScale) {
                    if (repeating) {
                        scales[i] = minScale;
                    }
                    else {
                        scales[i] = -1;
                        spheres[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    
}
