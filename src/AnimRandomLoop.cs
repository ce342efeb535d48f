/*
 * Replays the object's one animation clip at random intervals. Each time the clip starts, it
 * switches the camera to deferred rendering, turns on hard shadows for this object's light and
 * sets an optional second light to 0.6. Update counts t up to realIval, then restarts the clip at
 * a random point and picks a new wait. CloseShadow undoes the lighting changes.
 */
using UnityEngine;

public class AnimRandomLoop : MonoBehaviour {

    public Camera mainCamera;
    public Light dLight;
    /// <summary>
    /// Holds dLight's intensity as read in Start, so that CloseShadow can restore it after
    /// OpenShadow has set it to 0.6.
    /// </summary>
    private float dIntensity;
    public float t;
    public float interval = 3;
    public float realIval = 3;
    private Animation anim;

    void Start()
    {

        if (mainCamera == null)
        {
            mainCamera = GameObject.Find("Main Camera").camera;
        }

        if(dLight != null)
        {
            dIntensity = dLight.intensity;
        }

        anim = animation;
        anim.Stop();
        anim.playAutomatically = false;//重要
        anim[anim.clip.name].wrapMode = WrapMode.Once;
        // The first wait covers the whole clip plus the gap. Later waits in Update are drawn from
        // interval to 1.5 × interval only, for example 3 to 4.5 seconds with the default.
        realIval = interval + anim[anim.clip.name].length;
    }

    void Update()
    {
        if (t < realIval)
        {
            t += Time.deltaTime;
        }
        else
        {            
            // Starting no later than two thirds of the way in leaves at least a third of the clip
            // to play; for example, a 3-second clip starts between 0 and 2 seconds.
            anim[anim.clip.name].time = Random.Range(0f, anim[anim.clip.name].length * 2f / 3f);//重要
            realIval = Random.Range(interval, 1.5f * interval);
            t = 0;
            anim.Play();
            OpenShadow();
        }

    }

    public void OpenShadow()
    {
        mainCamera.renderingPath = RenderingPath.DeferredLighting;
        light.shadows = LightShadows.Hard;
        if(dLight != null)
        {
            dLight.intensity = 0.6f;
        }
    }

    public void CloseShadow()
    {
        mainCamera.renderingPath = RenderingPath.Forward;
        light.shadows = LightShadows.None;
        if (dLight != null)
        {
            dLight.intensity = dIntensity;
        }

    }

    public void DoNothing()
    {
    }
}
