/*
 * Hides the assigned object when the scene starts; OnStart shows it again and plays every particle
 * system under it.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Handles particles activation
/// </summary>
public class ParticleEnable : MonoBehaviour
{
    public GameObject GO;

    private void Start()
    {
        GO.SetActive(false);
    }

    public void OnStart()
    {
        GO.SetActive(true);
        GO.GetComponentsInChildren<ParticleSystem>().ToList().ForEach((p) => p.Play());
    }
}
