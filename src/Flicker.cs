/*
 * Switches between maxIntensity and minIntensity on timers counted in frames. The bright phase
 * lasts a random minFlickerDelay to maxFlickerDelay frames, and the dim phase a random
 * minFlickerDuration to maxFlickerDuration frames. Subclasses decide what SetIntensity changes.
 */
using UnityEngine;

public abstract class Flicker : MonoBehaviour {

    public float maxIntensity = 1.0f;
    public float minIntensity = .2f;
    public int maxFlickerDelay = 60;
    public int minFlickerDelay = 30;
    public int maxFlickerDuration = 20;
    public int minFlickerDuration = 10;
    public float delaySkip = 0.2f;
    public float durationSkip = 0.1f;
    public bool flicker = true;
    public bool randomStart = true;
    int timer;
    int state; //0 == light, 1 == dark
    int delay;

    // Use this for initialization
    void Start() {
        timer = 0;
        // With randomStart off, the effect always starts dim; with it on, bright and dim are
        // equally likely.
        state = randomStart && Random.value > 0.5 ? 0 : 1;
        if(state == 0) {
            // Integer Random.Range excludes its maximum, so 30 and 60 give 30 to 59 frames.
            delay = Random.Range(minFlickerDelay, maxFlickerDelay);
            SetIntensity(maxIntensity);
        }
        else {
            delay = Random.Range(minFlickerDuration, maxFlickerDuration);
            SetIntensity(minIntensity);
        }
        
    }

    // Update is called once per frame
    void Update () {
        if (!flicker) return;
	    if(state == 0) { //light state
            // Besides the timer, each frame has a delaySkip chance to end the bright phase early.
            if(timer > delay || Random.value < delaySkip) {
                SetIntensity(minIntensity);
                timer = 0;
                state = 1;
                delay = Random.Range(minFlickerDuration, maxFlickerDuration);
            }
            else {
                timer++;
            }
        }
        else if(state == 1) { //dark state
            if(timer > delay || Random.value < durationSkip) {
                SetIntensity(maxIntensity);
                state = 0;
                timer = 0;
                delay = Random.Range(minFlickerDelay, maxFlickerDelay);
            }
            else {
                timer++;
            }
        }
	}

    protected abstract void SetIntensity(float intensity);
}
