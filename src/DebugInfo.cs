using System.Collections;
using System.Collections.Generic;
using nModule;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.UI;

/// <summary>
/// Shows a debug panel that, while enabled, refreshes the particle count, allocated memory and FPS
/// every updateTime seconds.
/// </summary>
public class DebugInfo : MonoBehaviour
{
    public float updateTime = 0.25f;
    public GameObject area;
    public Text txtParticles;
    public Text txtFPS;
    public Text txtMemory;
    public Text txtMaterials;

    [SerializeField]
    private bool enabled = true;
    public bool Enabled
    {
        get { return enabled; }
        set
        {
            enabled = value;
            // Show alone does not set the flag, so turning the panel back on after Hide goes
            // through this setter.
            if (value) Show();
            else Hide();
        }
    }

    Coroutine coUpdate;

    private void Awake()
    {
        if (enabled) Show();
        else Hide();
    }

    public void Show()
    {
        if (coUpdate != null)
        {
            StopCoroutine(coUpdate);
            coUpdate = null;
        }

        area.SetActive(true);
        coUpdate = StartCoroutine(CR_Update(updateTime));
    }

    public void Hide()
    {
        area.SetActive(false);
        // Clearing the flag ends CR_Update at its next loop check, after its current wait.
        enabled = false;
    }

    IEnumerator CR_Update (float updateTime)
    {
        while (enabled)
        {
            int particlesCount = 0;
            // Sums live particles over every ParticleSystem in the scene at each refresh.
            ParticleSystem[] sceneParticles = FindObjectsOfType<ParticleSystem>();
            foreach (ParticleSystem p in sceneParticles)
            {
                particlesCount += p.particleCount;
            }

            txtParticles.text = "Particles: " + particlesCount.ToString();            
            // Multiplying bytes by 1e-6 gives decimal megabytes, so 250,000,000 bytes shows as
            // 250MB.
            txtMemory.text = "Memory: " + (int)(Profiler.GetTotalAllocatedMemoryLong() * 1e-6f) + "MB";
            txtFPS.text = "FPS: " + Game.STATE.app.pFpsNow.val;

            yield return new WaitForSeconds(updateTime);
        }
        coUpdate = null;
    }
}
