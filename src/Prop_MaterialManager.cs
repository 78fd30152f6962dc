using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Material manager.  This implements device specific asset loading and caches the
/// loaded materials until they are released.
/// </summary>
[AddComponentMenu("Propulsion/GUI/Material Manager")]
public class Prop_MaterialManager : MonoBehaviour {
    public enum GPU {unknown = -1, tegra, adreno, powervr}
    public enum TARGET {
        unknown = -1, iPhone = 480, iPhoneRetina = 960, iPhone5 = 1136, iPad = 1024, iPadRetina = 2048
    }

    public bool OverrideGPU = false;
    public GPU overideDevices = GPU.unknown;

    protected TARGET _target = TARGET.unknown;
    protected GPU _graphicDeviceName = GPU.unknown;
    
    private float _scaleFactor = 1f;

    protected Dictionary<string, Material> _resources = new Dictionary<string, Material>();
    protected static Prop_MaterialManager _instance = null;

    /// <summary>
    /// Awake sets the instance, so the last manager to wake wins. Before that, it falls back to a
    /// scene search, which yields null when there is no manager.
    /// </summary>
    public static Prop_MaterialManager Instance {
        get {
            if (_instance != null) {
                return _instance;
            }

            _instance = (Prop_MaterialManager) FindObjectOfType(typeof(Prop_MaterialManager));

            return _instance;
        }
    }

    /// <summary>
    /// UpdateDeviceTarget always picks a real target, so this runs once. Later screen size or
    /// orientation changes are not picked up.
    /// </summary>
    public TARGET Target {
        get {
            if (_target == TARGET.unknown) {
                UpdateDeviceTarget();
            }

            return _target;
        }
    }

    /// <summary>
    /// UpdateGraphicsDevice always assigns a known GPU, so the chip name is read only once.
    /// </summary>
    public GPU GraphicDeviceName {
        get {
            if (_graphicDeviceName == GPU.unknown) {
                UpdateGraphicsDevice();
            }

            return _graphicDeviceName;
        }
    }

    /// <summary>
    /// Stays 1 until Target is first read, because only UpdateDeviceTarget sets it.
    /// </summary>
    public float ScaleFactor {
        get { return _scaleFactor; }
    }
        
	protected virtual void Awake() {
        _instance = this;
	}

    protected virtual void Start () {
        LoadResources();
	}

    protected string TargetPostFix(TARGET t) {
        string retVal = string.Empty;

        switch (t) {
            case TARGET.iPhone:
                retVal = "~iphone";
                break;

            case TARGET.iPhoneRetina:
                retVal = "@2x~iphone";
                break;            

            case TARGET.iPhone5:
                retVal = "-568h@2x";
                break;            

            case TARGET.iPad:
                retVal = "~ipad"; 
                break;

            case TARGET.iPadRetina:
                retVal = "@2x~ipad";
                break;            

            default:
                break;
        }

        return retVal;
    }

    /// <summary>
    /// Adds a material reference to the local cache
    /// </summary>
    protected void AddResource(string s) {

        string gpuPrefix = "DEFAULT";
        switch (GraphicDeviceName) {
            case GPU.tegra:
                gpuPrefix = "DXT";
                break;
            case GPU.adreno:
                gpuPrefix = "ATC";
                break;
            case GPU.powervr:
                gpuPrefix = "PVRTC";
                break;
            default:
                break;
        }

        // The name is a format string with {0} as the GPU slot, e.g. "Ground_{0}" tried as
        // "Ground_DXT". A name with stray braces makes string.Format throw.
        string key = string.Format(s, gpuPrefix);
            
        Material m = Resources.Load(key, typeof (Material)) as Material;

        // Try to get the default version...
        if (!m) {
            key = string.Format(s, "DEFAULT");
            m = Resources.Load(key, typeof (Material)) as Material;
        }

        // Last resort is the raw name, so a name without {0} loads through all three attempts at
        // the same path.
        if (!m)
            m = Resources.Load(s, typeof (Material)) as Material;

        if (m) {
            // The cache is keyed by the unformatted name. A failed load caches nothing, so
            // MaterialForKey retries the loads on every call.
            _resources.Add(s, m);
        } else {
        }
    }
    
    private void UpdateDeviceTarget () {
        int maxScreenDimen = Mathf.Max(Screen.width, Screen.height);

        // Compute our prioritized list of targets
        List<TARGET> priorityQueue = new List<TARGET>();
        priorityQueue.Add(TARGET.iPhone);
        priorityQueue.Add(TARGET.iPhoneRetina);
        priorityQueue.Add(TARGET.iPad);
        // Enum values are long-edge pixel counts. On ties, the earlier entry wins because the
        // comparison is strict, e.g. 992 px is 32 from both 960 and 1024 and gives iPhoneRetina.
        priorityQueue.Add(TARGET.iPhone5);
        priorityQueue.Add(TARGET.iPadRetina);

        // Now do a simple nearest neighbor search
        int nearestDistance = Int32.MaxValue;
        TARGET nearestTarget = TARGET.iPhone;

        for (int ndx = 0; ndx < priorityQueue.Count; ndx++) {
            TARGET current = priorityQueue[ndx];
            int distance = Mathf.Abs(maxScreenDimen - (int) current);
            if ( distance < nearestDistance) {
                nearestDistance = distance;
                nearestTarget = current;
            }
        }

        // Example: 1280x800 gives 1280. The nearest target is iPhone5 (1136, distance 144), so the
        // scale is 1280/1136, about 1.127.
        _scaleFactor = (maxScreenDimen == (int) nearestTarget) ? 1 : ((float) maxScreenDimen / (int) nearestTarget);
        _target = nearestTarget;
    }

    private void UpdateGraphicsDevice () {
        string graphicsDevice = SystemInfo.graphicsDeviceName.ToLower();

        if (graphicsDevice.Contains("tegra")) {
            _graphicDeviceName = GPU.tegra;
        }
        else if (graphicsDevice.Contains("adreno")) {
            _graphicDeviceName = GPU.adreno;
        }
        else if (graphicsDevice.Contains("powervr")) {
            _graphicDeviceName = GPU.powervr;
        }
        else {
            // Unrecognised chips use the PVRTC variant.
            _graphicDeviceName = GPU.powervr;
        }
    }
    
    /// <summary>
    /// This updates the resource manager with all the materials and textures
    /// Written this way to allow for future device support
    /// </summary>
	protected void LoadResources () {
        // Runs from Start, after every Awake, so loaders present at scene start get materials
        // whether or not they already had one.
        Prop_MaterialLoader[] loaders = FindObjectsOfType(typeof(Prop_MaterialLoader)) as Prop_MaterialLoader[];
        for (int ndx=0; ndx<loaders.Length;ndx++) {
            loaders[ndx].UpdateMaterial();
        }

        Prop_MaterialLoaderMulti[] loadMultis = FindObjectsOfType(typeof(Prop_MaterialLoaderMulti)) as Prop_MaterialLoaderMulti[];
        for (int ndx=0; ndx<loadMultis.Length;ndx++) {
            loadMultis[ndx].UpdateMaterial();
        }
	}

    /// <summary>
    /// Explicitly flush anything loaded.  Generally do this before loading a new scene.
    /// </summary>
    public void ReleaseResources () {
        List<string> keys = new List<string>(_resources.Keys);

        for (int ndx=0; ndx<keys.Count; ndx++) {
            string key = keys[ndx];
            Resources.UnloadAsset(_resources[key]);
        }

        // Afterwards MaterialForKey reloads on demand.
        _resources.Clear();
    }

    /// <summary>
    /// Releases the given materials listed by key.  This does not unload the dependancies
    /// (textures) that the material uses.
    /// </summary>
    public void ReleaseResources (string[] keys) {
        for (int ndx=0; ndx<keys.Length; ndx++) {
            string key = keys[ndx];
            if (_resources.ContainsKey(key)) {
                Resources.UnloadAsset(_resources[key]);
                _resources.Remove(key);
            }
        }
    }

    /// <summary>
    /// Just releases one material.
    /// </summary>
    public void ReleaseResource (string key) {
        // The key must be cached. An uncached key throws instead of being ignored.
        Resources.UnloadAsset(_resources[key]);
        _resources.Remove(key);
    }


    /// <summary>
    /// Given the material's name, returns the actual material instance.
    /// </summary>
    public Material MaterialForKey (string key) {
        Material retVal = null;

        // Add the resource on the fly
        if (!_resources.ContainsKey(key)) {
            AddResource (key);
        }

        // Return it if it could be loaded
        if (_resources.ContainsKey(key)) {
            retVal = _resources[key];
        }

        return retVal;
    }
    
}
