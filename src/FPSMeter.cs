/*
 * Averages per-frame rates over half-second windows. Update adds timeScale/deltaTime for each
 * unpaused frame; when the window runs out it stores the mean, to two decimals, in fpsStr and
 * resets the counters.
 */
using UnityEngine;

public class FPSMeter : MonoBehaviour {
    float updateInterval = 0.5f;
    float accum;
    float frames;
    float timeleft;

    string fpsStr;

    void Awake() {

    }

    void Start(){
        timeleft = updateInterval;    
    }

    void Update() {
        // A paused frame (timeScale 0) has no time to measure.
        if (Time.deltaTime == 0.0f)
        {
            return;
        }
        timeleft -= Time.deltaTime;
        // At timeScale 1 and deltaTime 0.02 this adds 50 to the running sum.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;
    
        if (timeleft <= 0.0)
        {
            float fps = accum/frames;
            fpsStr = "FPS : " + fps.ToString("f2");
        
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }   
    }
}
