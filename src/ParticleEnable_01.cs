/*
 * When OnStart_01 is called, shows the assigned object and plays every particle system under it;
 * Start_01 hides it.
 */
using System.Linq;
using UnityEngine;

public class ParticleEnable_01 : MonoBehaviour
{
    public GameObject GO;

    private void Start_01()
    {
        GO.SetActive(false);
    }

    public void OnStart_01()
    {
        GO.SetActive(true);
        GO.GetComponentsInChildren<ParticleSystem>().ToList().ForEach((p) => p.Play());
    }
}
